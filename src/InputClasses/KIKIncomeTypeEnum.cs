/*
 * Values are implicit 0, 1 and 2 in declaration order, so NotUse is the default and reordering the
 * members changes their numbers.
 */
namespace InputClasses
{
     public enum KIKIncomeTypeEnum
 {
    NotUse,
    FinReport, 
    RFOrgRules
 }
}
