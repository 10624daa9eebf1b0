/*
 * Base of every device simulator: the port it answers on, the paper it prints to and the cash
 * drawer it kicks. A kicked drawer reads as open for a few seconds, then as closed again (the
 * cashier pushed it back).
 */
using System;

namespace DeviceSimulators
{
    public abstract class Simulator
    {
        private static readonly TimeSpan DrawerOpenTime = TimeSpan.FromSeconds(3);

        private DateTime drawerOpenUntil = DateTime.MinValue;

        protected SimPort Port { get; private set; }

        protected PrintLog Paper { get; private set; }

        public string Name { get; private set; }

        protected bool DrawerOpen
        {
            get { return DateTime.Now < drawerOpenUntil; }
        }

        protected Simulator(string name)
        {
            Name = name;
        }

        public void Attach(SimPort port, PrintLog paper)
        {
            Port = port;
            Paper = paper;
        }

        /// <summary> Answers the driver until the line is closed. </summary>
        public abstract void Run();

        protected void KickDrawer(int number, string pulse)
        {
            drawerOpenUntil = DateTime.Now + DrawerOpenTime;
            Paper.Note("drawer {0} opened, pulse {1}", number, pulse);
        }
    }
}
