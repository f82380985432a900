namespace SoldaRa.Shared.SharedClasses;

public class ConfirmationObject<T>
{
}
