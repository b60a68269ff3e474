/*
 * Values run consecutively from 0 to 6, so None is the default.
 */
namespace InputClasses
{
    public enum TypeBuyObjectEnum
    {
        None = 0, House = 1, Flat = 2, Room = 3, PartOfHFR = 4, LandForConstruction = 5, LandWithBuildind = 6
    }
}
