/*
 * Option enums for JSON handling; DefaultValueHandling is a flags set in which IgnoreAndPopulate
 * combines Ignore and Populate.
 */
using System;

namespace Newtonsoft.Json
{
	public enum ConstructorHandling
	{
		Default = 0,
		AllowNonPublicDefaultConstructor = 1
	}

	[Flags]
	public enum DefaultValueHandling
	{
		Include = 0,
		Ignore = 1,
		Populate = 2,
		IgnoreAndPopulate = Ignore | Populate
	}

	public enum Formatting
	{
		None = 0,
		Indented = 1
	}
}
