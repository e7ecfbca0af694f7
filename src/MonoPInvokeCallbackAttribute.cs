/*
 * An attribute that takes a Type and discards it, so it only marks members.
 */
using System;

public sealed	class	MonoPInvokeCallbackAttribute : Attribute
{
	public	MonoPInvokeCallbackAttribute	( Type type )
	{
		// Stub
	}
}
