// Plain stand-in for Pushwoosh's Android plugin: the push token is made once per run.
using System;
using UnityEngine;

public class PushNotificationsAndroid : MonoBehaviour {
	static readonly string token = Guid.NewGuid().ToString("N");

	public string getPushToken() {
		return token;
	}
}
