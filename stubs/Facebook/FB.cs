// Stand-in for the Facebook SDK 6 FB class (Init completes; login, sharing and "/me" answer as the host or a test sets; default: not logged in, share cancelled).
using System.Collections.Generic;
using Facebook;
using UnityEngine;

public static class FB
{
	/// <summary>How the stand-in answers a login or a share.</summary>
	public enum Answer
	{
		Cancelled,
		Error,
		Accepted
	}

	/// <summary>Host/test setting: the answer to FB.Login (default Cancelled: not logged in).</summary>
	public static Answer LoginAnswer = Answer.Cancelled;
	/// <summary>Host/test setting: the answer to FB.Feed (default Cancelled).</summary>
	public static Answer ShareAnswer = Answer.Cancelled;
	/// <summary>Host/test setting: the user id an accepted login gives (default empty).</summary>
	public static string LoginUserId = DefaultUserId;
	/// <summary>Host/test setting: the answer text to FB.API queries on "/me" while logged in (default "{}", no fields).</summary>
	public static string UserInfoJson = DefaultUserInfoJson;
	/// <summary>Every feed post asked for, in order, as "linkName | linkCaption | linkDescription" (for tests).</summary>
	public static readonly List<string> FeedPosts = new List<string>();

	// No made-up profile: an empty user id and no profile fields unless the host or a test sets them.
	private const string DefaultUserId = "";
	private const string DefaultUserInfoJson = "{}";
	private const string CancelledText = "{\"cancelled\":true}";
	private const string ErrorText = "Facebook stand-in: the request failed";

	public static bool IsLoggedIn { get; private set; }
	public static string UserId { get; private set; } = string.Empty;

	public static void Init(InitDelegate onInitComplete)
	{
		Debug.Log("Facebook stand-in: initialized");
		if (onInitComplete != null)
			onInitComplete();
	}

	public static void Login(string scope = "", FacebookDelegate callback = null)
	{
		if (LoginAnswer == Answer.Accepted)
		{
			IsLoggedIn = true;
			UserId = LoginUserId;
		}
		FBResult result = Answered(LoginAnswer, "{\"is_logged_in\":true,\"user_id\":\"" + LoginUserId + "\"}");
		Debug.Log("Facebook stand-in: login (" + scope + ") answered " + LoginAnswer);
		if (callback != null)
			callback(result);
	}

	public static void Feed(
		string link = "",
		string linkName = "",
		string linkCaption = "",
		string linkDescription = "",
		string picture = "",
		FacebookDelegate callback = null)
	{
		string post = linkName + " | " + linkCaption + " | " + linkDescription;
		FeedPosts.Add(post);
		FBResult result = Answered(ShareAnswer, "{\"id\":\"" + (IsLoggedIn ? UserId : LoginUserId) + "_" + FeedPosts.Count + "\"}");
		Debug.Log("Facebook stand-in: feed \"" + post + "\" answered " + ShareAnswer);
		if (callback != null)
			callback(result);
	}

	/// <summary>The result of a login or a share answered as set: its text when accepted, an error, or cancelled.</summary>
	static FBResult Answered(Answer answer, string acceptedText)
	{
		if (answer == Answer.Accepted) return new FBResult(acceptedText);
		return answer == Answer.Error ? new FBResult(null, ErrorText) : new FBResult(CancelledText);
	}

	public static void API(string query, HttpMethod method, FacebookDelegate callback = null)
	{
		FBResult result;
		if (!IsLoggedIn)
			result = new FBResult(null, "Facebook stand-in: not logged in");
		else if (query != null && query.TrimStart('/').StartsWith("me", System.StringComparison.Ordinal))
			result = new FBResult(UserInfoJson);
		else
			result = new FBResult(null, "Facebook stand-in: no answer for " + query);
		Debug.Log("Facebook stand-in: API " + method + " " + query + (result.Error != null ? " failed" : " answered"));
		if (callback != null)
			callback(result);
	}

	/// <summary>Test-only: logged out, default answers, no feed posts.</summary>
	public static void ResetForTest()
	{
		IsLoggedIn = false;
		UserId = string.Empty;
		LoginAnswer = Answer.Cancelled;
		ShareAnswer = Answer.Cancelled;
		LoginUserId = DefaultUserId;
		UserInfoJson = DefaultUserInfoJson;
		FeedPosts.Clear();
	}
}
