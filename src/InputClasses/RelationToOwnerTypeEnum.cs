/*
 * None is 0 and the default, and the other members run on consecutively up to 5.
 */
namespace InputClasses
{
    public enum RelationToOwnerTypeEnum
    {
        None = 0,
        User =1,
        Spouse = 2,
        ParentUnderageUser = 3, 
        UserAndUnderageUser = 4,
        SpouseAndUnderageUser = 5,
    }
}
