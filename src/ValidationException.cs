namespace GaldaTra.Common;

/// <summary>
/// A value that breaks a rule of the screen that checks it; Messages holds each broken rule as a
/// dictionary key the screen translates.
/// </summary>
public class ValidationException(List<string> messages) : Exception(string.Join(" ", messages))
{
    public ValidationException(string message) : this(new List<string> { message }) { }

    public List<string> Messages { get; } = messages;
}
