/*
 * Names seven modes, numbered 0 to 6 by order; None is the default.
 */
namespace ELRITRA
{
    public enum OnBoardingMode
    {
        None,
        FileInitialization,
        ModalDialogInitialization,
        ModalDialog,
        LegacyDialogInitialization,
        From,
        Scheduled
    }
}
