/*
 * Both is 0 and the default, and the sparse values 10 and 12 must be matched exactly when casting.
 */
namespace MathFunc
{
    public enum CheckInnTypeEnum
    {
        Both = 0,
        UInn =10, 
        FInn = 12
    }
}
