/// <summary>
/// Static name and email strings shared by the whole process.
/// </summary>
public static class constant {
	public static string name;
	public static string email;
}
