/*
 * Enums for share targets, recording sources, stop kinds and video sizing.
 */
namespace tw.com.taldaren
{
    public enum SNSType
    {
        WhatsApp,
        LINE,
        WeChat,
        SMS
    }

    public enum RecordType
    {
        None,
        InGames,
        FromMic,
        /// <summary>
        /// The explicit 4 leaves no member at 3.
        /// </summary>
        FromPlugin = 4
    }

    public enum StopType
    {
        Stop,
        Interrupt
    }

    public enum VideoDimension
    {
        RenderTextureSize,
        MainCameraSize,
    }
}

public enum SecondMean_EVENT_TYPE
{
    /// <summary>
    /// None is 10, clear of the buttons, which run from ZERO_Button = 0 to EIGHT_Button = 8.
    /// </summary>
    None=10, ZERO_Button = 0, ONE_Button, TWO_Button, THREE_Button, FOUR_Button, FIVE_Button, SIX_Button, SEVEN_Button, EIGHT_Button
}
