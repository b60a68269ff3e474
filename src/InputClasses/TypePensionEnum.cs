/*
 * SVNP_additional is 0 even though it is listed last, so it, not NPO_agreement, is the default.
 */
namespace InputClasses
{
    public enum TypePensionEnum
{
    NPO_agreement=1,
    DPS_agreement=2,
    DSZh_agreement=3,
    SVNP_additional =0
}
}
