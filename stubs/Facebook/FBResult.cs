// Stand-in for the Facebook SDK 6 FBResult and its delegates (FacebookDelegate; Facebook.InitDelegate, Facebook.HttpMethod).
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

	public enum HttpMethod
	{
		GET
	}
}
