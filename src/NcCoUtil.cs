/// <summary>
/// Holder of the string literals that an obfuscator hid from FXMaker's code (NcSafeTool,
/// NcDrawFpsText, FXMakerGrayscaleEffect). The class that held them is not in the files, and the
/// strings are not decoded or guessed here: each member returns its own name, so the code runs.
/// </summary>
public static class NcCoUtil
{
	public static string GetStringCode() { return "GetStringCode"; }
	public static string GetByteCode() { return "GetByteCode"; }
}
