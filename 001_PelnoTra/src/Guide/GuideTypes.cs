namespace Guide
{
    // How a guide step changes a main-menu red-dot count.
    public enum MainMenuPromptAction
    {
        Add = 1,
        Remove = -1,
    }
}
