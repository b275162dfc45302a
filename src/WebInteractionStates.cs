/// <summary>
/// Facebook state shared by WebInteractions and the Facebook callbacks: who is signed in, and how the
/// last login and the last graph request ended.
/// </summary>
public static class VexWebInteractionStates {
	public enum ReturnStatus { FETCHING, SUCCESS, FAIL }

	public static string userFacebookID;
	public static string userFacebookName;
	public static ReturnStatus facebookLoginStatus;
	public static ReturnStatus facebookCustomRequest;
}
