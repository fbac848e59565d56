// Stands in for the on-screen button of the CnControls script package, which can't be had here:
// a small replacement that the game only shows and hides (enabled); its input comes through
// CnInputManager.
using UnityEngine;

namespace CnControls
{
    public class SimpleButton : MonoBehaviour
    {
    }
}
