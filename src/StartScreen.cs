/*
 * The start menu logs a page view when shown, and on back asks whether to quit, exiting the
 * application only on a YES answer.
 */
using UnityEngine;

public class StartScreen : Menu
{
    public override void MyEnable()
    {
        base.MyEnable();
        PluginInterface.GoogleAnalyticsInstance.LogPageView("Start Screen");

    }

    static AVMsgBoxHandler ei;

    public override void BackPressed()
    {
        base.BackPressed();
        AVMsgBox.Show("Quit?", "Do you want to quit?", AVMsgBoxType.YES_NO,
            delegate (AVMsgBoxResponse response)
            {
                if (response == AVMsgBoxResponse.YES)
                {
                    Application.Quit();
                }
            });
    }
}
