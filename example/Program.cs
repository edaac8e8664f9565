/*
 * Drives the game scripts from the console. It opens the menu with a WeaponCustomization whose
 * private fields are set by reflection, then feeds each input line either to the menu or, once a
 * local player exists, to one simulated frame. Control builds the lobby if the menu leaves the
 * Lobby scene active, and Frame turns a line into stub Input, runs one MonoBehaviour frame and
 * prints the local player's state and the text on the other player's canvas.
 */
using System.Reflection;
using Mirror;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

Game.Menu();
for (string line; (line = Console.ReadLine()) != null;)
{
    Console.WriteLine(Game.local == null ? Game.Control(line) : Game.Frame(line));
}

public static class Game
{
    public static GameObject local, remote, laser;
    static WeaponCustomization menu;

    public static void Menu()
    {
        SceneManager.LoadScene("Menu");
        menu = Fill(Make(null).AddComponent<WeaponCustomization>(), ("LaserObj", laser = Make(null)));
    }

    public static string Control(string line)
    {
        if (line == "play")
        {
            menu.LoadGame();
        }
        else
        {
            // Any line other than play sets the laser, and only the exact text laser on enables
            // it, so laser off or any other word disables it.
            menu.EnableLaser(line == "laser on");
        }
        if (SceneManager.GetActiveScene().name == "Lobby")
        {
            Make(null, new(0, -0.5f, 0), new(40, 1, 40));
            Make(null, new(10, 0, 0), new(6, 1, 6)).transform.localRotation = Quaternion.Euler(-20, 0, 0);
            local = Player(true, 0);
            remote = Player(false, 5);
        }
        return $"scene {SceneManager.GetActiveScene().name}, Laser {menu.Laser}, laser shown {laser.activeSelf}";
    }

    static GameObject Player(bool isLocalPlayer, float z)
    {
        var player = Make(null, new(0, 1, z), new(1, 2, 1));
        // Layer 3 is the only layer in the weapon's layermask 1 << 3 = 8, so weapon raycasts can
        // hit players but not the ground or slope, which stay on layer 0.
        player.layer = 3;
        player.AddComponent<NetworkIdentity>().isLocalPlayer = isLocalPlayer;
        // Child order matters: the camera is child 0 of the player and the canvas is child 1, and
        // Frame and the tests find them by those indices. The holder under the camera gets two
        // empty children as the weapons.
        var camera = Make(player, new(0, 0.6f, 0));
        var holder = Make(camera);
        Make(holder);
        Make(holder);
        var canvas = Make(player);
        Fill(player.AddComponent<PlayerMovement>(), ("jumpForce", 5f), ("aerialMovementSpeed", 0.5f), ("rb", player.AddComponent<Rigidbody>()),
            ("cam", camera.transform), ("canvas", canvas.transform));
        Fill(player.AddComponent<HealthSystem>(), ("healthText", canvas.AddComponent<Text>()));
        Vector3 left = new(-0.2f, -0.3f, 0.6f), right = new(0.5f, -0.3f, 0.6f);
        Fill(holder.AddComponent<WeaponSystem>(), ("defaultWeaponPosition", new Vector3(0.3f, -0.3f, 0.6f)), ("ADSWeaponPosition", new Vector3(0, -0.2f, 0.5f)),
            ("LeaningLeftPos", left), ("LeaningRightPos", right), ("LeaningLeftADSPos", left), ("LeaningRightADSPos", right), ("lerpSpeed", 1f),
            ("cam", camera.AddComponent<Camera>()), ("animator", holder.AddComponent<Animator>()), ("layermask", new LayerMask(1 << 3)));
        return player;
    }

    static GameObject Make(GameObject parent, Vector3 position = default, Vector3? box = null)
    {
        var made = new GameObject();
        made.transform.SetParent(parent?.transform);
        made.transform.localPosition = position;
        if (box is Vector3 size)
        {
            made.AddComponent<BoxCollider>().size = size;
        }
        return made;
    }

    static T Fill<T>(T component, params (string field, object value)[] fields)
    {
        // Each name must match a non-public instance field of T, since for a missing or public
        // field GetField returns null and SetValue throws NullReferenceException.
        foreach (var (field, value) in fields)
        {
            typeof(T).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(component, value);
        }
        return component;
    }

    public static string Frame(string line)
    {
        Input.held.Clear();
        Input.axes.Clear();
        foreach (var word in line.Split(',', StringSplitOptions.TrimEntries))
        {
            var axis = word.Split('=');
            // A word without = has itself as its last part, so it is tried first as a number and
            // then as a KeyCode. Vertical=1 sets that axis to 1, LeftShift holds that key, and a
            // word that is neither is ignored.
            if (float.TryParse(axis[^1], out var value))
            {
                Input.axes[axis[0]] = value;
            }
            else if (Enum.TryParse(word, out KeyCode key))
            {
                Input.held.Add(key);
            }
        }
        MonoBehaviour.RunFrame();
        var body = local.GetComponent<Rigidbody>();
        var camera = local.transform.GetChild(0);
        var weapons = camera.GetChild(0).GetComponent<WeaponSystem>();
        // The weapons part lists each weapon child as + when it is active and - when it is not.
        // remote tests false once it is destroyed, because Object converts to false for destroyed
        // objects.
        return $"velocity {body.velocity} drag {body.drag}, facing {local.transform.forward}, looking {camera.forward}, cursor {Cursor.lockState}, weapons "
            + string.Concat(weapons.transform.Cast<Transform>().Select(weapon => weapon.gameObject.activeSelf ? '+' : '-'))
            + $", {weapons.selectedWeapon} at {weapons.transform.GetChild(weapons.selectedWeapon).localPosition}, fov {camera.GetComponent<Camera>().fieldOfView}, "
            + $"ADS {weapons.GetComponent<Animator>().GetBool("ADS")}, other player {(remote ? remote.transform.GetChild(1).GetComponent<Text>().text : "destroyed")}";
    }
}
