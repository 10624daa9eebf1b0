/*
 * Base of every device simulator: the port it answers on, the paper it prints to and the cash
 * drawer it kicks. A kicked drawer reads as open for a few seconds, then as closed again (the
 * cashier pushed it back). The words "paper-out", "paper-near-end" and "cover-open" in the file
 * <output-file>.state make the device report that condition in its status answers (a person
 * emptying the roll or lifting the cover); without the file the device is ready.
 */
using System;
using System.IO;
using System.Linq;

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

        protected bool PaperOut
        {
            get { return Condition("paper-out"); }
        }

        protected bool PaperNearEnd
        {
            get { return Condition("paper-near-end"); }
        }

        protected bool CoverOpen
        {
            get { return Condition("cover-open"); }
        }

        private string statePath;

        public void Attach(SimPort port, PrintLog paper, string outputPath)
        {
            Port = port;
            Paper = paper;
            statePath = outputPath + ".state";
        }

        private bool Condition(string word)
        {
            return File.Exists(statePath) && File.ReadAllText(statePath).Split().Contains(word);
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
