namespace QuavaVel.CommonUI.Controls
{
    /// <summary>
    /// A clickable blend control.
    /// </summary>
    public class BlendButton : BlendControl
    {
    }
}
