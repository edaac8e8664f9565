/*
 * Menu-side weapon attachment toggles. EnableLaser stores the choice and shows or hides the laser
 * object, and LoadGame switches to the scene named "Lobby".
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class WeaponCustomization : MonoBehaviour
{
    public bool Laser = false;
    bool redDotSight, sniperScope;
    [SerializeField] GameObject LaserObj, redDotSightTransform, sniperScopeTransform;
    Transform weaponSystem;

    public void LoadGame()
    {
        SceneManager.LoadScene("Lobby");
    }
    public void EnableLaser(bool enable)
    {
        Laser = enable;
        LaserObj.SetActive(enable);
    }
}
