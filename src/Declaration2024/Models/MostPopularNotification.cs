/*
 * Model class that declares no members, so its instances carry no data.
 */
namespace Declaration2024.Models
{
    public class MostPopularNotification
    {
    }
}
