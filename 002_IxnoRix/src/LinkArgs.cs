using System;

namespace IxnoRix
{
    /// <summary>
    /// Progress of a transfer over a device link: CurrentValue of TotalValue.
    /// </summary>
    public class DeviceLinkProgressArgs : EventArgs
    {
        public int CurrentValue;
        public int TotalValue;

        public DeviceLinkProgressArgs(int CurrentValue, int TotalValue)
        {
            this.CurrentValue = CurrentValue;
            this.TotalValue = TotalValue;
        }
    }

    /// <summary>
    /// Parameter types of the DuoIfaceModeLinkCallback and PassthroughMessageCallback delegates.
    /// </summary>
    public class DuoIfaceModeLink
    {
    }

    public class DuoIfaceModeLinkArgs : EventArgs
    {
    }

    public class PassthroughMessageArgs : EventArgs
    {
    }
}
