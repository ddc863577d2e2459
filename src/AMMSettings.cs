/// <summary>
/// Holds the version string "1.6" as a compile-time constant.
/// </summary>
public class AMMSettings {
	public const	string	VERSION_NUMBER	= "1.6";
}
