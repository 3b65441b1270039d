/*
 * Watches the PC's list of serial port names by calling SerialPort.GetPortNames on a one-shot
 * System.Timers.Timer every second, comparing each snapshot with the previous one held in
 * mCurrentPortList, and raising events for ports that appeared or vanished. Callers can also
 * register port names to monitor; when one of them disappears it gets its own event and is removed
 * from the monitoring list. Each pass stops the timer first and restarts it at the end, so passes
 * never overlap. StartPortPolling and StopPortPolling attach and detach the Elapsed handler, so
 * their calls need to stay paired, and events are raised on the timer's thread-pool thread rather
 * than the caller's.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO.Ports;
using System.Timers;

// **************************************************
//  For .NET Framework 4.5.1 (and newer)
// **************************************************

namespace UsbSerialLib
{
    public class UsbSerialPorts
    {
        #region " Events "
        /// <summary>
        /// PortListChanged fires when either new or lost ports were found; PortAdded and
        /// PortDisconnected fire only when their own list is non-empty.
        /// </summary>
        public event PortListChangedEventHandler PortListChanged;
        public event PortDisconnectedEventHandler PortDisconnected;
        public event PortAddedEventHandler PortAdded;
        public event MonitoredComportDisconnectedEventHandler MonitoredComportDisconnected;

        #endregion " Events "

        #region " Public Properties "

        /// <summary>
        /// Queries the operating system on every read through ListPorts instead of returning the
        /// last polled snapshot, so it can differ from what the latest event reported.
        /// </summary>
        public string[] CurrentPortList
        {
            get
            {
                return ListPorts();
            }

        }

        #endregion " Public Properties "

        #region " Private Variables "
        /// <summary>
        /// Baseline from the last completed pass; it starts empty, so the first pass reports every
        /// port already present as new through PortListChanged and PortAdded.
        /// </summary>
        private string[] mCurrentPortList = new string[0];
        private Timer mPortListTimer = new Timer();
        private SerialPort mSerialPort = new SerialPort();

        // ports we have connected to and would like to monitor and report when disconnected
        // Monitored Comports
        private string[] mComportsToMonitor = new string[0];

        // true while general port polling has been requested
        private bool mPollingWanted = false;


        #endregion " Private Variables "

        #region " Constructors "

        /// <summary>
        /// Starts polling at once; the first comparison runs about 1000 ms after construction.
        /// </summary>
        public UsbSerialPorts()
        {
            // With AutoReset false the timer raises Elapsed once per Start, and the handler
            // restarts it, so the interval is measured from the end of one pass to the start of
            // the next.
            mPortListTimer.AutoReset = false;
            mPortListTimer.Interval = 1000;
            mPortListTimer.Elapsed += MPortListTimer_Elapsed;
            mPollingWanted = true;
            mPortListTimer.Enabled = true;
            mPortListTimer.Start();
        }

        /// <summary>
        /// Passing false leaves the handler detached and the timer stopped until StartPortPolling
        /// or a successful AddComportToMonitor starts it.
        /// </summary>
        public UsbSerialPorts(bool ENablePortPolling)
        {
            mPortListTimer.AutoReset = false;
            if (ENablePortPolling)
            {
                mPollingWanted = true;
                mPortListTimer.Interval = 1000;
                mPortListTimer.Elapsed += MPortListTimer_Elapsed;
                mPortListTimer.Enabled = true;
                mPortListTimer.Start();
            }
        }
        #endregion " Constructors "

        #region " Timer "

        /// <summary>
        /// Each call subscribes the Elapsed handler again, while StopPortPolling removes one
        /// subscription.
        /// </summary>
        public void StartPortPolling()
        {
            mPollingWanted = true;
            mPortListTimer.Interval = 1000;
            mPortListTimer.Elapsed += MPortListTimer_Elapsed;
            mPortListTimer.Enabled = true;
            mPortListTimer.Start();
        }

        public void StopPortPolling()
        {
            // Removing a handler that is not subscribed does nothing, so stopping an idle instance
            // is harmless.
            mPollingWanted = false;
            mPortListTimer.Elapsed -= MPortListTimer_Elapsed;
            mPortListTimer.Enabled = false;
            mPortListTimer.Stop();
        }
        #endregion " Timer "

        #region " Public Functions "

        /// <summary>
        /// Adds a comport to the list of comports to monitor and report if it gets disconnected from PC.
        /// </summary>
        /// <param name="comPort">comport name to monitor and report if disconnected.</param>
        /// <returns>Returns true if comport specified is connected to PC, otherwise returns false.</returns>
        public bool AddComportToMonitor(string comPort)
        {
            // StopPortPolling clears mPollingWanted and StartPortPolling sets it, so the caller's
            // setting is saved here and restored below; monitoring alone therefore never marks
            // general polling as wanted.
            bool pollingWanted = mPollingWanted;
            StopPortPolling();
            bool retVal = false;

            // Only a name the operating system currently lists can be added, compared without
            // regard to case; no duplicate check is made, so adding the same port twice stores two
            // entries.
            if (IsComportConnected(comPort))
            {
                // The array grows by one and the new name goes in the last slot, keeping entries
                // in the order they were added.
                System.Array.Resize<string>(ref mComportsToMonitor, mComportsToMonitor.Length + 1);
                mComportsToMonitor[mComportsToMonitor.Length - 1] = comPort;
                retVal = true;
            }
            else
            {
                retVal = false;
            }
            // Polling resumes while something is monitored or when it was running before.
            if (mComportsToMonitor.Length > 0 || pollingWanted)
            {
                StartPortPolling();
            }
            // Restores the caller's setting that StartPortPolling just overwrote.
            mPollingWanted = pollingWanted;
            return retVal;
        }

        /// <summary>
        /// Uses the same pause, change and resume steps as AddComportToMonitor; removing the last
        /// monitored port while general polling is not wanted leaves the timer stopped.
        /// </summary>
        public bool RemoveComportFromMonitor(string comPort)
        {
            bool pollingWanted = mPollingWanted;
            StopPortPolling();
            bool retVal = false;
            RemoveComportFromMonitorList(comPort);

            if (mComportsToMonitor.Length > 0 || pollingWanted)
            {
                StartPortPolling();
            }
            mPollingWanted = pollingWanted;

            return retVal;
        }
        /// <summary>
        /// Removes only the first entry that matches without regard to case, and leaves the list
        /// untouched when no entry matches.
        /// </summary>
        private void RemoveComportFromMonitorList(string comPort)
        {
            int portIndex = -1;

            string[] tempComportList = new string[0];

            for (int index = 0; index < mComportsToMonitor.Length; index++)
            {
                if (mComportsToMonitor[index].ToLower() == comPort.ToLower())
                {
                    portIndex = index;
                    break;
                }
            }
            // Copies every entry except the matched one, keeping order: removing com5 from COM3,
            // COM5, COM7 leaves COM3, COM7.
            if (portIndex >= 0)
            {
                // resize our temp list
                tempComportList = new string[mComportsToMonitor.Length - 1];

                int outIndex = 0;
                for (int index = 0; index < mComportsToMonitor.Length; index++)
                {
                    if (index == portIndex)
                    {
                        // don't copy this one over
                    }
                    else
                    {
                        tempComportList[outIndex] = mComportsToMonitor[index];
                        outIndex++;
                    }
                }
                // resize the original and copy back to it.
                mComportsToMonitor = new string[tempComportList.Length];
                Array.Copy(tempComportList, 0, mComportsToMonitor, 0, mComportsToMonitor.Length);
            }
        }





        /// <summary>
        /// Tests the Serial Port name from your PC's current list of active serial ports. 
        /// </summary>
        /// <param name="comport">Name of comport to test, which must be in format of 'COMx', where x is an integer value between 1 and 99999999</param>
        /// <returns>Returns True if the comport name specified exists in your PC's list of connected serial ports, otherwise it returns false.</returns>
        public bool IsComportConnected(string comport)
        {
            // Checks a fresh ListPorts result, not the polled snapshot, so "com3" matches "COM3"
            // even before the timer has run.
            bool retVal = false;
            string[] ports = ListPorts();
            for (int index = 0; index < ports.Length; index++)
            {
                if (ports[index].ToLower() == comport.ToLower())
                {
                    retVal = true;
                    break;
                }
            }
            return retVal;
        }

        #endregion " Public Functions "

        #region " Private Functions "

        /// <summary>
        /// Timer Elapsed Event that checks for changes to the Port List
        /// </summary>
        private void MPortListTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // The timer is stopped before any work so a slow pass cannot overlap the next tick.
            mPortListTimer.Enabled = false;
            mPortListTimer.Stop();

            string newPortList = "";
            string lostPortList = "";

            string[] newPortsArray = new string[0];
            string[] lostPortsArray = new string[0];


            string[] foundPorts = SerialPort.GetPortNames();
            string returnPorts = "";

            try
            {
                // Joins the non-null, non-empty names with commas, which drops blank entries
                // before the comparison.
                for (int index = 0; index < foundPorts.Length; index++)
                {
                    if (!(foundPorts[index] == null || foundPorts[index].ToLower() == ""))
                    {
                        if (returnPorts == "")
                        {
                            returnPorts = foundPorts[index];
                        }
                        else
                        {
                            returnPorts = returnPorts + "," + foundPorts[index];
                        }
                    }
                }

                // With no ports at all the joined string is empty and Split returns one empty
                // entry; it is never reported as new, because appending an empty name to an empty
                // newPortList leaves it empty.
                foundPorts = returnPorts.Split(',');

                for (int index = 0; index < foundPorts.Length; index++)
                {
                    // A name is new when no baseline entry matches it without regard to case: with
                    // baseline COM1, COM3 and snapshot COM1, COM4, COM4 becomes new here and COM3
                    // becomes lost in the next loop.
                    bool isKnown = false;
                    for (int index2 = 0; index2 < mCurrentPortList.Length; index2++)
                    {
                        if (!(foundPorts[index] == null) && foundPorts[index].ToLower() == mCurrentPortList[index2].ToLower())
                        {
                            isKnown = true;
                            break;
                        }
                    }
                    if (!(foundPorts[index] == null || isKnown))
                    {
                        // we have a new one.
                        if (newPortList == "")
                        {
                            newPortList = foundPorts[index];
                        }
                        else
                        {
                            newPortList = newPortList + "," + foundPorts[index];
                        }
                    }
                }
                // look for missing ports
                for (int index = 0; index < mCurrentPortList.Length; index++)
                {
                    // A baseline name missing from the snapshot counts as lost, with the same
                    // case-insensitive comparison.
                    bool found = false;
                    for (int index2 = 0; index2 < foundPorts.Length; index2++)
                    {
                        if (!(foundPorts[index2] == null) && mCurrentPortList[index].ToLower() == foundPorts[index2].ToLower())
                        {
                            found = true;
                            break;
                        }
                    }
                    if (!found)
                    {
                        // we have lost one.
                        if (lostPortList == "")
                        {
                            lostPortList = mCurrentPortList[index];
                        }
                        else
                        {
                            lostPortList = lostPortList + "," + mCurrentPortList[index];
                        }
                    }
                }

                // Split only when the string is non-empty, so an empty list stays a zero-length
                // array instead of holding one empty entry.
                if (newPortList != "")
                {
                    newPortsArray = newPortList.Split(',');
                }
                if (lostPortList != "")
                {
                    lostPortsArray = lostPortList.Split(',');
                }

                // send events if they are listening.
                if (this.PortListChanged != null && ((newPortsArray.Length > 0) || (lostPortsArray.Length > 0)))
                {
                    // The full snapshot goes out with both changes; the order of events is
                    // PortListChanged, PortAdded, PortDisconnected, then monitored-port losses.
                    this.PortListChanged(new PortListChangedEventArgs(foundPorts, newPortsArray, lostPortsArray));
                }
                if (this.PortAdded != null && newPortsArray.Length > 0)
                {
                    this.PortAdded(new PortAddedEventArgs (newPortsArray));
                }
                if (this.PortDisconnected != null && lostPortsArray.Length > 0)
                {
                    this.PortDisconnected(new PortDisconnectedEventArgs(lostPortsArray));
                }

                // The monitoring list is pruned only when a handler is subscribed and ports were
                // lost; without a subscriber, monitored entries stay even after their port
                // disappears.
                if (this.MonitoredComportDisconnected != null && lostPortsArray.Length > 0)
                {
                    for (int index = 0; index < mComportsToMonitor.Length; index++)
                    {
                        for (int index2 = 0; index2 < lostPortsArray.Length; index2++)
                        {
                            if (mComportsToMonitor[index].ToLower() == lostPortsArray[index2].ToLower())
                            {
                                // fire event to report our comport we were monitoring has been lost
                                this.MonitoredComportDisconnected(new MonitoredComportDisconnectedEventArgs(mComportsToMonitor[index]));
                                // remove the comport from the monitored list
                                RemoveComportFromMonitorList(mComportsToMonitor[index]);
                                // Removal shifts later entries down by one, so the index steps
                                // back to examine the entry now in this slot; the break leaves the
                                // inner loop because this entry is handled. A port added twice is
                                // therefore reported and removed twice.
                                index--;
                                break;
                            }
                        }
                    }
                }

                // The snapshot becomes the baseline only after all events are raised.
                mCurrentPortList = foundPorts;
                // Restart follows a full pass; after an exception the catch restarts the timer.
                mPortListTimer.Enabled = true;
                mPortListTimer.Start();
            }
            catch(Exception ex)
            {
                // A failed pass leaves mCurrentPortList unchanged, so the next pass compares
                // against the same baseline and can raise events again that were already raised
                // before the exception.
                mPortListTimer.Enabled = true;
                mPortListTimer.Start();
            }
        }

        /// <summary>
        /// Our function to list available comports, this function returns an array of strings that defines the available serial ports on the PC.
        /// </summary>
        /// <returns>string[]</returns>
        public string[] ListPorts()
        {
            // Applies the same blank-name filtering as the timer pass, but returns a zero-length
            // array when no ports exist or when any exception occurs.
            try
            {
                string[] foundPorts = new string[0];
                foundPorts = SerialPort.GetPortNames();
                string foundPortList = "";
                for (int index = 0; index < foundPorts.Length; index++)
                {
                    if (!(foundPorts[index] == null || foundPorts[index].ToLower() == ""))
                    {
                        if (foundPortList == "")
                        {
                            foundPortList = foundPorts[index];
                        }
                        else
                        {
                            foundPortList = foundPortList + "," + foundPorts[index];
                        }
                    }
                }

                if (foundPortList == "")
                {
                    foundPorts = new string[0];
                }
                else
                {
                    foundPorts = foundPortList.Split(',');
                }
                return foundPorts;
            }
            catch (Exception ex)
            {
                return new string[0];
            }
        }
        #endregion " Private Functions "

        #region " Event Handlers "

        /// <summary>
        /// Nested inside UsbSerialPorts, so outside code refers to it through the class name; its
        /// constructor is internal.
        /// </summary>
        public class PortListChangedEventArgs : EventArgs
        {
            public string[] NewPorts
            {
                get
                {
                    return mNewPortsAdded;
                }
            }

            public string[] PortList
            {
                get
                {
                    return mPortList;
                }
            }

            public string[] DisconnectedPorts
            {
                get
                {
                    return mPortsDisconnected;
                }
            }

            private string[] mPortList = new string[0];
            private string[] mNewPortsAdded = new string[0];
            private string[] mPortsDisconnected = new string[0];

            private bool mHaveNewPorts = false;
            public bool HaveNewPorts
            {
                get
                {
                    return mHaveNewPorts;
                }
            }

            private bool mHaveLostPorts = false;
            public bool HaveLostPorts
            {
                get
                {
                    return mHaveLostPorts;
                }
            }

            /// <summary>
            /// Null or empty new and lost arrays are replaced by zero-length arrays and the Have
            /// flags are set to match, while PortList is stored exactly as given.
            /// </summary>
            internal PortListChangedEventArgs(string[] portList, string[] newPorts, string[] lostPorts)
            {
                mPortList = portList;
                if (newPorts != null && newPorts.Length > 0)
                {
                    mHaveNewPorts = true;
                    mNewPortsAdded = newPorts;
                }
                else
                {
                    mHaveNewPorts = false;
                    mNewPortsAdded = new string[0];
                }

                if (lostPorts != null && lostPorts.Length > 0)
                {
                    mHaveLostPorts = true;
                    mPortsDisconnected = lostPorts;
                }
                else
                {
                    mHaveLostPorts = false;
                    mPortsDisconnected = new string[0];
                }
            }
        }// PortListChangedEventArgs

        public class PortDisconnectedEventArgs : EventArgs
        {
            public string[] DisconnectedPorts
            {
                get
                {
                    return mPortsDisconnected;
                }
            }

            private string[] mPortsDisconnected = new string[0];

            /// <summary>
            /// A null or empty argument becomes a zero-length array, so DisconnectedPorts is never
            /// null.
            /// </summary>
            internal PortDisconnectedEventArgs(string[] lostPorts)
            {
                if (lostPorts != null && lostPorts.Length > 0)
                {
                    mPortsDisconnected = lostPorts;
                }
                else
                {
                    mPortsDisconnected = new string[0];
                }
            }
        }

        public class PortAddedEventArgs : EventArgs
        {
            public string[] NewPorts
            {
                get
                {
                    return mNewPortsAdded;
                }
            }

            private string[] mNewPortsAdded = new string[0];

            /// <summary>
            /// A null or empty argument becomes a zero-length array, so NewPorts is never null.
            /// </summary>
            internal PortAddedEventArgs(string[] newPorts)
            {
                if (newPorts != null && newPorts.Length > 0)
                {
                    mNewPortsAdded = newPorts;
                }
                else
                {
                    mNewPortsAdded = new string[0];
                }
            }
        }

        public class MonitoredComportDisconnectedEventArgs : EventArgs
        {
            private string mComportName = "";
            /// <summary>
            /// Unlike the other nested argument classes, this constructor is public.
            /// </summary>
            public MonitoredComportDisconnectedEventArgs(string comportName)
            {
                mComportName = comportName;
            }
            public string ComportName
            {
                get
                {
                    return mComportName;
                }
            }
        }

        #endregion " Event Handlers "

        #region " Event Callback Delegates "

        /// <summary>
        /// These delegates are nested in UsbSerialPorts and are separate from the namespace-level
        /// handler delegates used by the device wrappers.
        /// </summary>
        public delegate void PortListChangedEventHandler(PortListChangedEventArgs ea);
        public delegate void PortDisconnectedEventHandler(PortDisconnectedEventArgs ea);
        public delegate void PortAddedEventHandler(PortAddedEventArgs ea);
        public delegate void MonitoredComportDisconnectedEventHandler(MonitoredComportDisconnectedEventArgs ea);

        #endregion " Event Callback Delegates "

     
    }
}
