using System;

/// <summary>
/// Thrown when a method requires a dynamic VPaint object.
/// </summary>
public class VPaintObjectNotDynamicException : Exception
{
    /// <summary>
    /// A fixed message is returned whatever was passed when the exception was built.
    /// </summary>
    public override string Message
    {
        get
        {
            return "Method called requires VPaint Object to be dynamic. Set VPaintObject.isDynamic to true before calling this method.";
        }
    }
}
