/*
 * Drives the emulated device's serial link protocol end to end: the test writes POS bytes into a
 * pty pair and checks the emulator's replies to ENQ, frames, ACK and NAK. The test class itself is
 * the emulator's command processor and persister. It logs every process, persist and delete call,
 * so the order of work around each command can be asserted. A reset event lets a test hold Process
 * mid-command to see how the link answers while a command is still running. Each test builds a
 * fresh line and emulator, and Dispose tears both down.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Emulators;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Emulators.Commands.Persisters;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Emulators.Commands.Processors;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Emulators.Configurations;
using Xunit;

// The link tests keep time on a serial line and the OFD tests on a local server: run one test class at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FRCore.Tests.Emulators
{
    /// <summary>
    /// The host COM listener on one end of a socat pty pair (its SerialPort needs the pty shim, which the
    /// project's run settings preload), the test as the POS on the other end through raw FileStreams.
    /// </summary>
    public sealed class DeviceEmulatorTests : IDisposable, ICommandProcessor, ICommandPersister
    {
        private const byte STX = 0x02, ENQ = 0x05, ACK = 0x06, NAK = 0x15;

        // 0x10 short state request with the password 30, answered 10 00 1E
        private static readonly byte[] Frame = { STX, 0x05, 0x10, 0x1E, 0x00, 0x00, 0x00, 0x0B };
        /// <summary>
        /// Process below returns the command byte, 00 and the command's next byte, so for Frame it
        /// yields 10 00 1E, the three bytes that follow 03 here.
        /// </summary>
        private static readonly byte[] Answer = { STX, 0x03, 0x10, 0x00, 0x1E, 0x0D };

        private readonly PosLine line = new PosLine();
        /// <summary>
        /// Starts set, so Process runs straight through unless a test resets it.
        /// </summary>
        private readonly ManualResetEventSlim processing = new ManualResetEventSlim(true);
        private readonly List<string> calls = new List<string>();
        private DeviceEmulator emulator;
        /// <summary>
        /// Returned by Fetch when the emulator starts; null unless a test sets it first.
        /// </summary>
        private byte[] interrupted;

        private void Start()
        {
            emulator = new DeviceEmulator(new DeviceEmulatorConfiguration(this, this, line.HostPort, 9600, 1000));
            emulator.Start();
        }

        [Fact]
        public void EnqIsAnsweredByTheLinkStateAndTheAnswerIsRepeatedUntilAcknowledged()
        {
            Start();
            // With no answer waiting, ENQ is answered with NAK.
            Assert.Equal(new[] { NAK }, line.Exchange(new[] { ENQ }, 1));

            // Holds Process so the frame is acknowledged while no answer exists yet. ENQ during
            // that time gets ACK.
            processing.Reset();
            Assert.Equal(new[] { ACK }, line.Exchange(Frame, 1));
            Assert.Equal(new[] { ACK }, line.Exchange(new[] { ENQ }, 1));
            processing.Set();
            // Sending nothing just collects the answer released by Set.
            Assert.Equal(Answer, line.Exchange(new byte[0], Answer.Length));

            // Until the POS acknowledges, each ENQ gets ACK followed by the same answer again, and
            // each NAK gets the answer alone.
            Assert.Equal(new[] { ACK }.Concat(Answer), line.Exchange(new[] { ENQ }, Answer.Length + 1));
            Assert.Equal(Answer, line.Exchange(new[] { NAK }, Answer.Length));
            // After ACK nothing more is sent, and the next ENQ finds no pending answer.
            Assert.Empty(line.Exchange(new[] { ACK }, 1));
            Assert.Equal(new[] { NAK }, line.Exchange(new[] { ENQ }, 1));
            // The command is persisted before it is processed and deleted last.
            Assert.Equal(new[] { "persist 10-1E-00-00-00", "process 10-1E-00-00-00", "delete 10-1E-00-00-00" }, calls);
        }

        [Fact]
        public void UnacknowledgedAnswerIsGivenUpAfterTheRepeatLimit()
        {
            Start();
            Assert.Equal(new[] { ACK }.Concat(Answer), line.Exchange(Frame, Answer.Length + 1));
            // Ten NAKs each bring a repeat. The eleventh gets no reply and the pending answer is
            // dropped, with the command still deleted.
            for (int i = 0; i < 10; i++)
                Assert.Equal(Answer, line.Exchange(new[] { NAK }, Answer.Length));

            Assert.Empty(line.Exchange(new[] { NAK }, 1));
            Assert.Equal(new[] { NAK }, line.Exchange(new[] { ENQ }, 1));
            Assert.Equal("delete 10-1E-00-00-00", calls.Last());
        }

        [Fact]
        public void FrameWithBadChecksumIsRefusedAndNotProcessed()
        {
            Start();
            var bad = Frame.ToArray();
            // Flipping every bit of the last byte spoils the checksum, so the frame is refused
            // with NAK and never reaches persist or process.
            bad[bad.Length - 1] ^= 0xFF;
            Assert.Equal(new[] { NAK }, line.Exchange(bad, 1));
            Assert.Equal(new[] { NAK }, line.Exchange(new[] { ENQ }, 1));
            Assert.Empty(calls);
        }

        [Fact]
        public void PersistedCommandIsCompletedOnStart()
        {
            // A command left from an earlier run is processed and deleted during Start. It is not
            // persisted again, and no answer waits on the line afterwards.
            interrupted = new byte[] { 0x85, 0x1E, 0x00, 0x00, 0x00 };
            Start();
            Assert.Equal(new[] { "process 85-1E-00-00-00", "delete 85-1E-00-00-00" }, calls);
            Assert.Equal(new[] { NAK }, line.Exchange(new[] { ENQ }, 1));
        }

        public byte[] Process(byte[] command)
        {
            processing.Wait();
            Record("process", command);
            // The reply is the command byte, then 00, then the command's second byte.
            return new[] { command[0], (byte)0x00 }.Concat(command.Skip(1).Take(1)).ToArray();
        }

        public byte[] Fetch()
        {
            return interrupted;
        }

        public bool Persist(byte[] command)
        {
            return Record("persist", command);
        }

        public bool Delete(byte[] command)
        {
            return Record("delete", command);
        }

        private bool Record(string call, byte[] command)
        {
            // The lock keeps concurrent calls from interleaving their additions to the list.
            lock (calls)
                calls.Add(call + " " + BitConverter.ToString(command));
            return true;
        }

        public void Dispose()
        {
            // emulator stays null when Start was never reached.
            if (emulator != null)
                emulator.Dispose();
            line.Dispose();
        }
    }
}
