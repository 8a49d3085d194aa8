/*
 * Whether a fade runs in, runs out, or does not run.
 */
namespace Assets.Scripts.Models
{
    public enum FadeType
    {
        None,
        In,
        Out
    }
}
