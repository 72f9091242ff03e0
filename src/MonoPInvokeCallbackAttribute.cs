/*
 * Marker attribute; its constructor discards the Type argument.
 */
using System;
public sealed class MonoPInvokeCallbackAttribute: Attribute {
	public MonoPInvokeCallbackAttribute (Type type) { }
}
