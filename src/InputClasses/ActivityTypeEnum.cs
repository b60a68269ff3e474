/*
 * Numbers the activity kinds from 1 to 9, so the default value 0 names no member.
 */
namespace InputClasses
{
    public enum ActivityTypeEnum
    {
        Predp = 1,
        Notarius =2,
        Advokat = 3, 
        Arbitr = 4,
        Fermer = 5,
        Valuer = 6,
        PatentAgent = 7, 
        Mediator = 8, 
        Other = 9
    }
}
