/*
 * A plain container holding a list of receipt strings that starts empty.
 */
using System.Collections.Generic;

namespace MiroLor.JalreRa.Campaign
{
    public class WrapperReceipts
    {
        public List<string> receipts = new List<string>();
    }
}
