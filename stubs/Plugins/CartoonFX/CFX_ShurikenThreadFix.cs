// Stand-in for CFX_ShurikenThreadFix, a Cartoon FX particle-effect helper component. The engine
// stand-in runs no particle systems, so there is nothing for it to do: the game only enables,
// disables and deactivates it.
using UnityEngine;

public class CFX_ShurikenThreadFix : MonoBehaviour
{
}
