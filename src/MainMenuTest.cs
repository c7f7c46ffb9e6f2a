/*
 * Declares MainMenuTest as a FloatingMenu with nothing added.
 */
using UnityEngine;

public class MainMenuTest : FloatingMenu {

}
