/*
 * None is 0 and the default, and the other values are sparse: 104, 105 and 209.
 */
namespace InputClasses
{
    public enum Deduct218: int
    {
        None = 0,
        Is104 = 104,
        Is105 =105,
        Dif = 209

    }
  
}
