/// <summary>
/// The widget of a mod's KMWidget object.
/// </summary>
public class ModWidget : Widget
{
	/// <summary>
	/// KMWidget holds no query hook, so a mod's widget handles no key.
	/// </summary>
	public override string GetQueryResponse(string queryKey, string queryInfo)
	{
		return null;
	}
}
