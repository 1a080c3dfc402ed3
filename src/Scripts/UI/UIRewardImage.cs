/*
 * Empty component; the reward scene toggles its GameObject to show or hide the item panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIRewardImage : MonoBehaviour
{
}
