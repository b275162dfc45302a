/*
 * Declares an empty MonoBehaviour with no fields, handlers or event subscriptions.
 */
using DataContracts;
using UnityEngine;

public class AppleEventListener : MonoBehaviour {
}
