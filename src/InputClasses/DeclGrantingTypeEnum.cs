/*
 * Values start at 1, so the default 0 matches neither member.
 */
namespace InputClasses
{
    public enum DeclGrantingTypeEnum
    { 
        Personal = 1,
        TrustFace =2
    }
}
