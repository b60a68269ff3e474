/*
 * None is 0 and therefore the default, and the values 1 and 2 are skipped.
 */
namespace InputClasses;

public enum ChildType:int
{
    None = 0,
    Invalid = 3,
    Dif = 4
}
