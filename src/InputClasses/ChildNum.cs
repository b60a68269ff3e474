/*
 * Only 1 and 2 are named, so the default value 0 matches no member.
 */
namespace InputClasses
{
    public enum ChildNum:int
    {
        FirstOrSecond = 1, Third = 2
    }

}
