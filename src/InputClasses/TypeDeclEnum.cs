/*
 * Values are implicit 0, 1 and 2 by declaration order, so Simple is the default.
 */
namespace InputClasses
{
    public enum TypeDeclEnum
 {
    Simple, NeRez, NextYear
 }
}
