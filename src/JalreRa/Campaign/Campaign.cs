/*
 * Empty static hook that the campaign context calls while it binds its panels.
 */
namespace MiroLor.JalreRa.Campaign
{
    public static class Campaign
    {
        public static void Binding()
        {
        }
    }
}
