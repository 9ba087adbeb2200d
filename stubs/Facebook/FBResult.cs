// Stand-in for the Facebook SDK 6 FBResult and its delegates (FacebookDelegate; Facebook.InitDelegate, Facebook.HideUnityDelegate, Facebook.HttpMethod).
public class FBResult
{
	public string Text { get; private set; }
	public string Error { get; private set; }

	public FBResult(string text, string error = null)
	{
		Text = text;
		Error = error;
	}
}

public delegate void FacebookDelegate(FBResult result);

namespace Facebook
{
	public delegate void InitDelegate();

	public delegate void HideUnityDelegate(bool isUnityShown);

	public enum HttpMethod
	{
		GET,
		POST,
		DELETE
	}
}
