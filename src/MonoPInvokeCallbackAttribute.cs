using System;
/// <summary>
/// Lets Unity code use the MonoPInvokeCallback attribute.
/// </summary>
public sealed class MonoPInvokeCallbackAttribute : System.Attribute
{
   /// <summary>
   /// The type argument is accepted and ignored; only the attribute's presence matters.
   /// </summary>
   public MonoPInvokeCallbackAttribute(System.Type type)
   { }
}
