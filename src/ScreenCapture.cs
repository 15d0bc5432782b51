using UnityEngine;
using System;
using System.IO;
using System.Collections;

/// <summary>
/// Saves PNG screenshots into a fresh timestamped folder, both on a fixed timer while recording and
/// whenever the Screenshot button is pressed.
/// </summary>
public class ScreenCapture : MonoBehaviour
{
    string outputDir;
    int fileCount;
    public float intervalBetweenShots = 1.5f;
    public bool recording = true;

    void Awake()
    {
        //Dir path is in CwD/ScreenCaptures/
        SetUpDirectory();

        // Started by name so each loop can be stopped by name; both loops run for the object's
        // whole life.
        StartCoroutine("SaveScreenCapturesAtTimeIntervals");
        StartCoroutine("SaveScreenCapturesOnInput");
    }

    void SetUpDirectory()
    {
        //Get dir names
        outputDir = "ScreenCaptures/" + DateTime.Now.ToString("yy-MM-dd HHmmss") + "/";
        //Create dir
        new FileInfo(outputDir + "test.txt").Directory.Create();
    }

    IEnumerator SaveScreenCapturesOnInput()
    {
        while(true)
        {
            if(Input.GetButtonDown("Screenshot"))
                StartCoroutine("CaptureScreenshot");
            yield return null;
        }
    }

    IEnumerator SaveScreenCapturesAtTimeIntervals()
    {
        while(true)
        {
            if(recording)
            {
                // Waiting happens before the capture, so the first shot comes one interval after
                // start or after recording is switched on.
                yield return new WaitForSeconds(intervalBetweenShots);
                StartCoroutine("CaptureScreenshot");
            }
            else
                yield return null;
        }
    }

    IEnumerator CaptureScreenshot()
    {
        // We should only read the screen buffer after rendering is complete
        yield return new WaitForEndOfFrame();

        // Create a texture the size of the screen, RGB24 format
        int width = Screen.width;
        int height = Screen.height;
        // Sized from the screen at capture time, so a resized window gives differently sized
        // files.
        Texture2D tex = new Texture2D( width, height, TextureFormat.RGB24, false );

        // Read screen contents into the texture
        tex.ReadPixels( new Rect(0, 0, width, height), 0, 0 );
        tex.Apply();

        // Encode texture into PNG
        byte[] bytes = tex.EncodeToPNG();
        // The texture is only needed for encoding; destroying it here keeps each capture from
        // leaking GPU memory.
        Destroy( tex );

        // Write to a numbered file in the output directory
        using(FileStream fs = new FileStream(outputDir + fileCount++ + ".png", FileMode.CreateNew))
        {
            using(BinaryWriter writer = new BinaryWriter(fs))
            {
                 writer.Write(bytes);
            }
        }
    }
}
