/*
 * Checks player behaviour through Game's console commands. xUnit runs the constructor before each
 * fact, and there Menu reloads the scene, which destroys the previous test's objects. Play then
 * builds the lobby, and one empty frame runs every Start. Shows feeds its lines as consecutive
 * frames and checks only the output of the last one.
 */
using Xunit;
using static Game;

public class GameTests
{
    public GameTests()
    {
        Menu();
        Control("play");
        Frame("");
    }

    static void Shows(string expected, params string[] lines) => Assert.Contains(expected, lines.Aggregate("", (_, line) => Frame(line)));

    [Fact]
    public void LaserToggle()
    {
        Menu();
        Assert.EndsWith("Laser False, laser shown False", Control("laser off"));
        Assert.EndsWith("Laser True, laser shown True", Control("laser on"));
    }

    [Fact]
    public void Play()
    {
        Menu();
        Assert.StartsWith("scene Lobby", Control("play"));
    }

    [Fact]
    public void MoveOnTheGroundWithShiftInTheAirAndUpASlope()
    {
        // Moving the player to a height of 10 leaves no ground below it, so the next frames are
        // airborne, with drag 2 instead of 6. At (10, 1.5, 0) it stands on the tilted box, and the
        // velocity gains an upward part.
        Shows("(0, 0, 1.4) drag 6", "Vertical=1, LeftShift", "Vertical=1, LeftShift");
        local.transform.localPosition = new(0, 10, 0);
        Shows("(0, 0, 1.7) drag 2", "", "Vertical=1");
        local.transform.localPosition = new(10, 1.5f, 0);
        Shows("(0, 0.19, 2.53)", "Vertical=1", "Vertical=1");
    }

    [Fact]
    public void JumpOnlyFromTheGround()
    {
        Frame("Space");
        local.transform.localPosition = new(0, 10, 0);
        // The stub applies no gravity, so the first jump's upward 5 remains, and the unchanged 5
        // shows that Space pressed high above the ground added nothing.
        Shows("velocity (0, 5, 0)", "", "Space");
    }

    [Fact]
    public void LookClampsThePitch() => Shows("facing (1, 0, 0), looking (0, -1, 0)", "Mouse X=0.9, Mouse Y=-2");

    [Fact]
    public void Cursor()
    {
        Shows("cursor None", "Escape");
        Shows("cursor Locked", "");
    }

    [Fact]
    public void RemotePlayer()
    {
        Frame("Vertical=1, Mouse X=0.9");
        var other = remote.transform;
        Assert.False(other.GetChild(0).gameObject.activeSelf || other.GetChild(1).gameObject.activeSelf);
        Assert.Equal("(0, 0, 1)(0, 0, 0)", $"{other.forward}{other.GetComponent<UnityEngine.Rigidbody>().velocity}");
    }

    [Fact]
    public void WeaponSwitchWrapsBothWays()
    {
        Shows("weapons -+, 1", "Mouse ScrollWheel=1");
        Shows("weapons +-, 0", "Mouse ScrollWheel=1");
        Shows("weapons -+, 1", "Mouse ScrollWheel=-1");
    }

    [Fact]
    public void AimDownSights()
    {
        Shows("(0, -0.2, 0.5), fov 60, ADS True", "Mouse1");
        Shows("(0.3, -0.3, 0.6), fov 80, ADS False", "");
    }

    [Fact]
    public void LeanTurnsAimingOff()
    {
        Shows("(0.5, -0.3, 0.6), fov 80, ADS False", "E, Mouse1");
        Shows("(-0.2, -0.3, 0.6)", "A");
    }

    [Fact]
    public void ShootOncePerPressAndMiss()
    {
        // Two Mouse0 frames in a row count as one press, lowering health from 50 to 45. After the
        // turn the player faces along x, so the third press misses.
        Shows("other player 45", "Mouse0", "Mouse0", "Mouse X=0.9", "Mouse0");
    }

    [Fact]
    public void HealthAndDeath()
    {
        Shows("other player 50", "");
        // Mouse0 and empty frames alternate, so each of the 10 Mouse0 frames is a new press.
        for (int shot = 0; shot < 20; shot++)
        {
            Frame(shot % 2 == 0 ? "Mouse0" : "");
        }
        Shows("other player destroyed", "");
    }
}
