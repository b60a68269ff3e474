/*
 * None is 0 and the default, and Build and Buy take 1 and 2.
 */
namespace InputClasses
{
    public enum TypeHousePurchaseEnum
    {
        None = 0, Build = 1, Buy = 2
    }
}
