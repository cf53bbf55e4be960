using System;
using ModuleLifecycle;

internal unsafe partial class Module1
{
	/// <summary>
	/// The module start runs first, as the loader of the mixed module ran it before the entry
	/// point, and then winMain shows the dialog.
	/// </summary>
	[STAThread]
	internal static void Main(string[] args)
	{
		LanguageSupport languageSupport;
		CreateLanguageSupport(&languageSupport);
		try
		{
			InitializeLanguageSupport(&languageSupport);
		}
		finally
		{
			DestroyLanguageSupport(&languageSupport);
		}
		winMain(args);
	}
}
