namespace Velneto.RISr2.Common
{
    /// <summary>
    /// The LED numbers of the speech mike.
    /// </summary>
    public enum SMC_LEDS
    {
        MCIICTRL_SMC_RED_LED = 0,
        MCIICTRL_SMC_GREEN_LED = 1,
        MCIICTRL_SMC_GREENB_LED = 2
    }
}
