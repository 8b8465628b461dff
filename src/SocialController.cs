/*
 * Posts a screenshot with a share message to Facebook or Twitter. The message and link are each
 * picked at random from '|'-separated lists in Settings, then a coroutine captures the finished
 * frame, crops it to a centred 9:16 portrait region, encodes it as Base64 PNG and hands it to
 * NativeUtil.
 */
using UnityEngine;
using System.Collections;
using System;

public class SocialController : Singleton<SocialController>
{
    #region Support social share

    enum SocialType {
        FB, TW
    }

    #endregion
    /// <summary>
    /// Returns one randomly chosen entry of a '|'-separated list; text with no '|' returns itself.
    /// </summary>
    string GetRandomText(string text)
    {
        string message = string.Empty;
        string[] words = text.Split('|');
        int rangeTo = words.Length;
        if (rangeTo > 0)
        {
            int rangeFrom = 12;
            rangeTo += rangeFrom;
            // The integer Range excludes its upper bound and the offset of 12 is subtracted again,
            // so for three entries the index lands on 12 to 14 and becomes 0 to 2.
            int index = UnityEngine.Random.Range(rangeFrom, rangeTo);
            index -= rangeFrom;
            message = words[index];
        }
        return message;
    }
 
    public void FBPostScreenshot() {
        string message = GetRandomText(Settings.ShareTexts.Value.ToString());
        string url = GetRandomText(Settings.ShareUrls.Value.ToString());
        message = message + "\n" + url;

        Debug.Log(url);
        Debug.Log(message);
        PostScreenshot(message, SocialType.FB);
    }

    public void TWPostScreenshot() {
        string message = GetRandomText(Settings.ShareTexts.Value.ToString());
        string url = GetRandomText(Settings.ShareUrls.Value.ToString());
        message = message + "\n" + url;
        PostScreenshot(message, SocialType.TW);
    }

    void PostScreenshot(string message, SocialType type) {
        StartCoroutine(IEPostScreenshot(message, type));
    }

    IEnumerator IEPostScreenshot(string message, SocialType type) {

        Texture2D screenShot = null;
        // Waiting for the end of the frame lets ReadPixels read the fully rendered image.
        yield return new WaitForEndOfFrame();

        //Get screen height, width
        int width = Screen.width;
        int height = Screen.height;
        // On a 1920x1080 screen the crop is 1080*9/16 = 607 pixels wide starting at (1920-607)/2 =
        // 656, using integer division.
        int scaledWidth = height * 9 / 16;
        int paddingLeft = (width - scaledWidth) / 2;
        // A screen narrower than 9:16, such as 720x1600 whose crop would be 900 wide, is captured
        // at full width instead.
        if (paddingLeft < 0) {
            paddingLeft = 0;
            scaledWidth = width;
        }
        screenShot = new Texture2D(scaledWidth, height, TextureFormat.RGB24, false);
        screenShot.ReadPixels(new Rect(paddingLeft, 0, scaledWidth, height), 0, 0);
        screenShot.Apply();
        byte[] bytes = screenShot.EncodeToPNG();
        // The texture is destroyed once its PNG bytes exist, so it does not outlive the capture.
        Destroy(screenShot);

        if(type == SocialType.FB) {
            string encodeMedia = Convert.ToBase64String(bytes);
            NativeUtil.FBPostImage(message, encodeMedia, string.Empty, string.Empty);

        } else {
            string encodeMedia = Convert.ToBase64String(bytes);
            NativeUtil.TWPostImage(message, encodeMedia, string.Empty);
        }
    }
}
