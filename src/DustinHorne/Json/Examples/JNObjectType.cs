 
/*
 * Enum with two members that tell a base class from a subclass.
 */
namespace DustinHorne.Json.Examples
{
	public enum JNObjectType
	{		
	    BaseClass,
	    SubClass
	}
}
