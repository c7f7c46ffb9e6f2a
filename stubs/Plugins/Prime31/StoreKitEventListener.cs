// Stand-in for Prime31 StoreKit's StoreKitEventListener, the component the App Store plug-in
// answers through. The game only finds or adds it by type; no App Store is reachable here, so it
// receives nothing. (Sugoroku.Shop.Stone declares its own, separate StoreKitEventListener.)
using UnityEngine;

public class StoreKitEventListener : MonoBehaviour
{
}
