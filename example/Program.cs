/*
 * Parses a .wav's RIFF chunks up front into static format fields and sample offsets, or leaves any
 * other file to be read as a BMP. Once the form is shown, Start builds the display for the first
 * mode and stores every mode's configuration. A 100 ms timer then runs Frame, which gives the
 * current scope audio frames or the file name and then prepares and renders it. With several
 * modes, a 3-second timer cycles Show through them. All state is static and used only on the UI
 * thread, through the Shown event and Forms timers.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using OpenTK;
using ScopeGLTools;

namespace ScopeExample
{
    /// <summary>
    /// ScopeExample FILE MODE[:CONFIG] [MODE[:CONFIG] ...]: shows a .bmp or PCM .wav in the scopes
    /// named, moving to the next every 3 seconds.
    /// </summary>
    static class Program
    {
        // The configuration the scopes start with.
        const uint DefaultConfig = 8801;

        static GLControl control;
        static ModularScopeDisplay display;
        static string[] modes;
        /// <summary>
        /// Index into modes of the scope now shown; with three modes the switching timer runs it 0,
        /// 1, 2, 0.
        /// </summary>
        static int shown;
        static string file;
        static byte[] wav;
        /// <summary>
        /// Offset of the first sample byte in wav, the count of whole sample frames, and the next
        /// frame Frame copies, which wraps to 0 so the sound loops.
        /// </summary>
        static int dataStart, frames, position;
        static uint sampleRate;
        static byte channels, bits;

        [STAThread]
        static void Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: ScopeExample FILE MODE[:CONFIG] [MODE[:CONFIG] ...]");
                Environment.Exit(2);
            }
            file = args[0];
            modes = new string[args.Length - 1];
            Array.Copy(args, 1, modes, 0, modes.Length);
            // Only a .wav suffix, in any letter case, selects audio; otherwise wav stays null, and
            // Show and Frame take the picture path.
            if (file.EndsWith(".wav", StringComparison.OrdinalIgnoreCase))
            {
                ReadWav(File.ReadAllBytes(file));
            }

            Form form = new Form { ClientSize = new Size(640, 480), Text = "ScopeExample" };
            control = new GLControl { Dock = DockStyle.Fill };
            form.Controls.Add(control);
            // Start waits for Shown so the docked control has its final ClientSize when the
            // projection is set up from it.
            form.Shown += (sender, e) => Start();
            Application.Run(form);
        }

        static void Start()
        {
            Show(0);
            // The stored configurations go with the display through ChangeScopeAdv.
            foreach (string mode in modes)
            {
                // A mode with a Config_ setter has its value stored on the display even while
                // another mode is shown.
                Configure(mode);
            }
            Timer frame = new Timer { Interval = 100 };
            frame.Tick += (sender, e) => Frame();
            frame.Start();
            if (modes.Length > 1)
            {
                Timer next = new Timer { Interval = 3000 };
                next.Tick += (sender, e) => Show((shown + 1) % modes.Length);
                next.Start();
            }
        }

        static ScopeBase.ScopeMode Mode(string mode)
        {
            string name = mode.Split(':')[0];
            // VTRO is taken as VTR here and swapped for a Scope_VTRO in Show; other names must
            // match a ScopeMode member exactly, since Enum.Parse is case-sensitive and throws on
            // an unknown name.
            return name == "VTRO" ? ScopeBase.ScopeMode.VTR : (ScopeBase.ScopeMode)Enum.Parse(typeof(ScopeBase.ScopeMode), name);
        }

        static void Show(int index)
        {
            shown = index;
            bool first = display == null;
            bool older = modes[index].StartsWith("VTRO");
            if (first)
            {
                display = new ModularScopeDisplay(ref control, Mode(modes[index]));
            }
            else
            {
                display.ChangeScopeAdv(ref control, Mode(modes[index]));
            }
            if (older)
            {
                display.scope = new Scope_VTRO(ref control);
            }
            // Projection and Init run only for the first scope and for a Scope_VTRO, which is
            // built directly and gets nothing from ChangeScopeAdv; other switches rely on
            // ChangeScopeAdv carrying sizes and audio format.
            if (first || older)
            {
                control.MakeCurrent();
                display.SetupProjection(control.ClientSize.Width, control.ClientSize.Height);
                bool audioScope = display.scope.Scope_Type == ScopeBase.ScopeType.Audio;
                // A wav in a picture scope, or a BMP in an audio scope, leaves the scope without
                // Init.
                if (wav != null && audioScope)
                {
                    display.Init(sampleRate, channels, bits, 1024);
                }
                else if (wav == null && !audioScope)
                {
                    // The first 26 bytes reach into the BMP info header, where width is a 32-bit
                    // value at offset 18 and height at 22.
                    byte[] header = new byte[26];
                    using (FileStream bmp = File.OpenRead(file))
                    {
                        bmp.Read(header, 0, header.Length);
                    }
                    // A negative BMP height marks top-down rows, so a header of 640 and -480 gives
                    // Init(640, 480).
                    display.Init((uint)BitConverter.ToInt32(header, 18), (uint)Math.Abs(BitConverter.ToInt32(header, 22)));
                }
            }
            // Repeated here so that a CONFIG for a mode without a Config_ setter reaches the scope
            // now shown.
            Configure(modes[index]);
        }

        /// <summary>
        /// MODE:CONFIG goes through the display's Config_ setter for that mode, or to the scope's
        /// SelectConfig where the mode has none.
        /// </summary>
        static void Configure(string mode)
        {
            string[] parts = mode.Split(':');
            // No CONFIG gives DefaultConfig; "0x22" reads as hexadecimal 34 and "34" as decimal;
            // anything else throws from Convert.
            uint config = parts.Length < 2 ? DefaultConfig
                : parts[1].StartsWith("0x") ? Convert.ToUInt32(parts[1].Substring(2), 16) : Convert.ToUInt32(parts[1]);
            switch (Mode(mode))
            {
                case ScopeBase.ScopeMode.WFM: display.Config_WFM = config; break;
                case ScopeBase.ScopeMode.VTR: display.Config_VTR = config; break;
                case ScopeBase.ScopeMode.RGB: display.Config_RGB = config; break;
                case ScopeBase.ScopeMode.YUV: display.Config_YUV = config; break;
                case ScopeBase.ScopeMode.HST: display.Config_HST = config; break;
                default:
                    // Only an explicit CONFIG is applied, and only while the current scope is of
                    // that mode.
                    if (parts.Length > 1 && display.scope.ScopeOperationName == Mode(mode))
                    {
                        display.scope.SelectConfig(config);
                    }
                    break;
            }
        }

        static void Frame()
        {
            ScopeBase scope = display.scope;
            if (wav != null && scope.HT_Aud_Buffer != null)
            {
                // Bytes per frame: two 16-bit channels give 4, and each channel's sample follows
                // the last within the frame.
                int frameBytes = channels * bits / 8;
                for (int i = 0; i < scope.HT_Aud_Buffer.GetLength(0); i++, position = (position + 1) % frames)
                {
                    for (int c = 0; c < channels; c++)
                    {
                        int at = dataStart + position * frameBytes + c * bits / 8;
                        // 8-bit WAV samples are unsigned around 128, so 200 becomes 72; other
                        // depths are read as little-endian 16-bit.
                        scope.HT_Aud_Buffer[i, c] = bits == 8 ? wav[at] - 128 : BitConverter.ToInt16(wav, at);
                    }
                }
            }
            else if (wav == null)
            {
                scope.HT_File = file;
            }
            scope.HT_DataPrep();
            scope.HT_Render();
        }

        static void ReadWav(byte[] bytes)
        {
            wav = bytes;
            // Chunks begin after the 12-byte RIFF header; each has a 4-byte id and a 4-byte
            // length, so the next starts 8 plus that length on.
            for (int at = 12; at + 8 <= bytes.Length; at += 8 + BitConverter.ToInt32(bytes, at + 4))
            {
                string chunk = Encoding.ASCII.GetString(bytes, at, 4);
                if (chunk == "fmt ")
                {
                    // Within the fmt body, channels sit 2 bytes in, the sample rate 4 and the bits
                    // per sample 14.
                    channels = (byte)BitConverter.ToInt16(bytes, at + 10);
                    sampleRate = BitConverter.ToUInt32(bytes, at + 12);
                    bits = (byte)BitConverter.ToInt16(bytes, at + 22);
                }
                else if (chunk == "data")
                {
                    dataStart = at + 8;
                    // fmt must precede data, because the frame size divides here; the length is
                    // capped at the bytes present, so 48000 bytes of stereo 16-bit give 12000
                    // frames.
                    frames = Math.Min(BitConverter.ToInt32(bytes, at + 4), bytes.Length - dataStart) / (channels * bits / 8);
                    return;
                }
            }
        }
    }
}
