/*
 * Runs a scene for 100 frames in a throwaway working directory. It checks that the periodic
 * capture wrote exactly one 1024×768 PNG under ScreenCaptures, then that the Screenshot button
 * adds another within one frame.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class ScreenCaptureTests
{
    [Fact]
    public void RecordsAScreenSizedPngEveryInterval_AndOneAtOnceOnTheScreenshotButton()
    {
        // Captures go to a relative folder, so the test works in a temp directory and restores and
        // deletes it in finally.
        string workingDirectory = Directory.GetCurrentDirectory(), folder = Directory.CreateTempSubdirectory().FullName;
        Directory.SetCurrentDirectory(folder);
        try
        {
            new Scene();
            for (int frame = 0; frame < 100; frame++)
                PlayerLoop.RunFrame();
            string[] shots = Directory.GetFiles("ScreenCaptures", "*.png", SearchOption.AllDirectories);
            Assert.Single(shots);
            byte[] png = File.ReadAllBytes(shots[0]);
            Assert.Equal("PNG", System.Text.Encoding.ASCII.GetString(png, 1, 3));
            // PNG stores the IHDR width and height big-endian at offsets 16 and 20. The bytes are
            // reversed because BitConverter reads in the machine's order, usually little-endian.
            Assert.Equal(1024, BitConverter.ToInt32(new[] { png[19], png[18], png[17], png[16] }));
            Assert.Equal(768, BitConverter.ToInt32(new[] { png[23], png[22], png[21], png[20] }));

            Input.PressButton("Screenshot");
            PlayerLoop.RunFrame();
            Assert.Equal(2, Directory.GetFiles("ScreenCaptures", "*.png", SearchOption.AllDirectories).Length);
        }
        finally
        {
            Directory.SetCurrentDirectory(workingDirectory);
            Directory.Delete(folder, true);
        }
    }
}
