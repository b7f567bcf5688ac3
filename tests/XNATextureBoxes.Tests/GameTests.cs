/*
 * Each test launches the game, waits for its window, then sends keys and compares raw screenshots
 * taken before and after. Grab parses the screenshot header and returns bare RGB bytes, which
 * Pixel, IsBackground and Covered index assuming an 800 by 480 window.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Xunit;

namespace XNATextureBoxes.Tests
{
    /// <summary>
    /// Each test starts the built game as its own process on the display that xvfb-run gives,
    /// holds keys with xdotool and reads the window's pixels with ImageMagick's import.
    /// </summary>
    public sealed class GameTests : IDisposable
    {
        const int Width = 800, Height = 480;
        /// <summary>
        /// The clear colour, matched exactly, so any shaded pixel counts as covered.
        /// </summary>
        static readonly byte[] CornflowerBlue = { 100, 149, 237 };

        readonly Process game;
        readonly string window;

        public GameTests()
        {
            game = Process.Start("dotnet", Path.Combine(AppContext.BaseDirectory, "XNATextureBoxes.dll"));
            // The search waits until a window owned by the process exists, and only the first
            // window id it prints is kept.
            window = Encoding.ASCII.GetString(Run("xdotool", $"search --sync --pid {game.Id}")).Split('\n')[0];
            // Polls up to 100 times at 100 ms, about ten seconds, until the top-left pixel shows
            // the background; the loop ends either way, without failing.
            for (int i = 0; i < 100 && !IsBackground(Grab(), 0, 0); i++)
                Thread.Sleep(100);
        }

        public void Dispose()
        {
            // The Escape test leaves the process already exited, so Kill runs only when it is
            // still alive.
            if (!game.HasExited)
                game.Kill();
            game.Dispose();
        }

        static byte[] Run(string file, string arguments)
        {
            var info = new ProcessStartInfo(file, arguments) { RedirectStandardOutput = true };
            using var process = Process.Start(info);
            var output = new MemoryStream();
            // Standard output is read to its end before waiting, so a child that fills the pipe
            // cannot block on a reader that is not reading.
            process.StandardOutput.BaseStream.CopyTo(output);
            process.WaitForExit();
            return output.ToArray();
        }

        static void Press(string key)
        {
            Run("xdotool", "keydown " + key);
            Thread.Sleep(100);
            Run("xdotool", "keyup " + key);
            // The pause after release lets the game draw the result before the next grab.
            Thread.Sleep(300);
        }

        /// <summary>The window's pixels as RGB bytes, row by row, from a P6 image.</summary>
        byte[] Grab()
        {
            byte[] image = Run("import", $"-window {window} -depth 8 ppm:-");
            // A P6 header holds four whitespace-separated fields: magic, width, height and maximum
            // value; after the loop, start sits on the single whitespace byte that ends the
            // header.
            int fields = 0, start = 0;
            while (fields < 4)
            {
                while (char.IsWhiteSpace((char)image[start])) start++;
                while (!char.IsWhiteSpace((char)image[start])) start++;
                fields++;
            }
            // Checks the whole header, including its newlines and the window size.
            Assert.StartsWith($"P6\n{Width} {Height}\n255", Encoding.ASCII.GetString(image, 0, start));
            // Skips that final whitespace byte, leaving Width × Height × 3 bytes.
            return image[(start + 1)..];
        }

        /// <summary>
        /// Three bytes per pixel, row-major: (168, 240) starts at (240 × 800 + 168) × 3 = 576504.
        /// </summary>
        static byte[] Pixel(byte[] pixels, int x, int y) => pixels[((y * Width + x) * 3)..((y * Width + x) * 3 + 3)];

        static bool IsBackground(byte[] pixels, int x, int y) =>
            pixels.Length == Width * Height * 3 && Pixel(pixels, x, y).SequenceEqual(CornflowerBlue);

        /// <summary>
        /// Red must exceed twice both green and blue: (200, 90, 90) passes, (200, 110, 90) does
        /// not.
        /// </summary>
        static bool IsRedDominant(byte[] pixel) => pixel[0] > 2 * pixel[1] && pixel[0] > 2 * pixel[2];

        /// <summary>
        /// Counts pixels in columns fromX up to but not including toX, over all rows, that differ
        /// from the background.
        /// </summary>
        static int Covered(byte[] pixels, int fromX, int toX)
        {
            int count = 0;
            for (int y = 0; y < Height; y++)
                for (int x = fromX; x < toX; x++)
                    if (!IsBackground(pixels, x, y)) count++;
            return count;
        }

        [Fact]
        public void StartShowsTheBrownBoxLeftAndTheRedBoxRightOnCornflowerBlue()
        {
            byte[] pixels = Grab();
            // Sample points lie 232 pixels either side of the middle column, one inside each box.
            byte[] crate = Pixel(pixels, 168, 240), brick = Pixel(pixels, 632, 240);
            Assert.False(IsBackground(pixels, 168, 240));
            Assert.True(crate[0] > crate[2] && !IsRedDominant(crate), "the left box is not brownish");
            Assert.True(IsRedDominant(brick), "the right box is not red");
            for (int y = 0; y < Height; y++)
                Assert.True(IsBackground(pixels, Width / 2, y), $"the middle column is covered at y = {y}");
            Assert.True(IsBackground(pixels, 0, 0) && IsBackground(pixels, Width - 1, 0)
                && IsBackground(pixels, 0, Height - 1) && IsBackground(pixels, Width - 1, Height - 1));
        }

        [Fact]
        public void XTurnsTheBoxesOncePerPress()
        {
            byte[] before = Grab();
            Press("x");
            Assert.False(before.SequenceEqual(Grab()), "X did not turn the boxes");

            // Holding X through two grabs 500 ms apart must leave the image unchanged, so the turn
            // happens once on the press, not on every frame while the key is down.
            Run("xdotool", "keydown x");
            Thread.Sleep(250);
            byte[] held = Grab();
            Thread.Sleep(500);
            byte[] stillHeld = Grab();
            Thread.Sleep(250);
            Run("xdotool", "keyup x");
            Assert.True(held.SequenceEqual(stillHeld), "holding X kept turning the boxes");
        }

        [Fact]
        public void YMovesTheBoxesFurtherAway()
        {
            byte[] before = Grab();
            Press("y");
            Press("y");
            byte[] after = Grab();
            // Each half is counted separately, so both boxes must cover fewer pixels after two
            // presses.
            Assert.True(Covered(after, 0, Width / 2) < Covered(before, 0, Width / 2), "the left box did not shrink");
            Assert.True(Covered(after, Width / 2, Width) < Covered(before, Width / 2, Width), "the right box did not shrink");
        }

        [Fact]
        public void SpaceStartsAndStopsTheSpin()
        {
            Press("space");
            byte[] first = Grab();
            // Frames 300 ms apart differ only while the spin runs.
            Thread.Sleep(300);
            Assert.False(first.SequenceEqual(Grab()), "Space did not start the spin");

            Press("space");
            first = Grab();
            Thread.Sleep(300);
            Assert.True(first.SequenceEqual(Grab()), "Space did not stop the spin");
        }

        [Fact]
        public void EscQuitsWithExitCodeZero()
        {
            Press("Escape");
            // Waits up to ten seconds for the process to end.
            Assert.True(game.WaitForExit(10000), "the game is still running");
            Assert.Equal(0, game.ExitCode);
        }
    }
}
