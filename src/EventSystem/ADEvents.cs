/*
 * Holds one event-type string constant, used to request showing an ad.
 */
namespace EventSystem
{
    public class ADEvents
    {
        public const string SHOW_AD = "ShowAD";
    }
}
