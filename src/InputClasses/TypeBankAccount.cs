/*
 * Only 0, 2 and 7 are named, so casting any other int gives an unnamed value.
 */
namespace InputClasses
{
    public enum TypeBankAccount
    {
        none = 0, running = 2, deposit = 7
    }
}
