/*
 * Values run from 5 to 7, so the default 0 names no member.
 */
namespace InputClasses
{
    public enum ParentType
    {
        Simple = 5, Alone = 6, Dif2 = 7
    }
}
