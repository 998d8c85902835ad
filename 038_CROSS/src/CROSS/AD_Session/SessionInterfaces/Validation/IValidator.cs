/*
 * Generic contract that reports whether an item is valid and returns the reason through errorText.
 */
namespace sessioninterfaces
{
    public interface IValidator<T>
    {
        bool Validate(T item, out string errorText);
    }
}
