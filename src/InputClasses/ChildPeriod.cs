/*
 * Uses the explicit values 8 and 9, so an unset field holds an unnamed 0.
 */
namespace InputClasses;

public enum ChildPeriod
{
    Year = 8,
    Dif0 = 9
}
