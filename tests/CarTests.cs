/*
 * Player-car and opponent behaviour is checked by loading a race scene, running simulated time,
 * and reading wheel colliders, rigidbody velocity, sliders and the list of clips played. Started
 * and Place put the player car in a known pose at the origin, so speeds, headings and collisions
 * are all measured from the same start. Axis values and held keys set by a test stay in force over
 * later frames until set again, so later steps build on earlier input.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CarTests : Game
{
    /// <summary>
    /// Runs the scene for the given seconds first, then destroys every non-player racer after the
    /// first keep of them; keep 1, as in the slipstream test, leaves exactly one opponent.
    /// </summary>
    static Car_Controller Started(string scene = "Race", float seconds = 8, int keep = 0)
    {
        Load(scene);
        Run(seconds);
        foreach (Statistics racer in Object.FindObjectsOfType<Statistics>().Where(r => r.tag != "Player").Skip(keep))
            Object.Destroy(racer.gameObject);
        Car_Controller car = GameObject.FindWithTag("Player").GetComponent<Car_Controller>();
        Place(car, Vector3.zero, 0);
        return car;
    }

    static void Place(Car_Controller car, Vector3 position, float speed)
    {
        // Every placement is lifted 0.3 m; the wall and the other car in later tests are also set
        // at y 0.3 so they sit in line with the car.
        car.transform.position = position + new Vector3(0, 0.3f, 0);
        car.transform.rotation = Quaternion.identity;
        car.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, speed);
        Frame();
    }

    /// <summary>
    /// Speed in m/s regardless of direction; tests multiply it by 2.237 to compare with
    /// currentSpeed in mph.
    /// </summary>
    static float Speed(Car_Controller car) { return car.GetComponent<Rigidbody>().velocity.magnitude; }

    [Theory]
    [InlineData(Car_Controller.Propulsion.RWD)]
    [InlineData(Car_Controller.Propulsion.FWD)]
    public void C1_ThrottleAndSteeringDriveTheCar(Car_Controller.Propulsion propulsion)
    {
        Car_Controller car = Started();
        car._propulsion = propulsion;
        // Only the driven axle gets engine torque: rear wheels for RWD, front for FWD; the other
        // two must stay at zero.
        WheelCollider[] driven = propulsion == Car_Controller.Propulsion.RWD
            ? new[] { car.RL_WheelCollider, car.RR_WheelCollider } : new[] { car.FL_WheelCollider, car.FR_WheelCollider };
        WheelCollider[] free = car.GetComponentsInChildren<WheelCollider>().Except(driven).ToArray();
        Input.SetAxis("Vertical", 0.5f);
        Run(0.1f);
        Assert.All(driven, w => Assert.Equal(car.engineTorque * 0.5f, w.motorTorque));
        Assert.All(free, w => Assert.Equal(0f, w.motorTorque));

        Input.SetAxis("Vertical", 1);
        Run(4);
        Assert.True(car.currentSpeed > 30);
        Assert.Equal(Mathf.Round(car.currentSpeed), car.currentSpeed);
        Assert.InRange(car.currentSpeed, Speed(car) * 2.237f - 1, Speed(car) * 2.237f + 1);
        // Gears are 25 mph wide: at 37 mph, 1 + 37/25 truncated gives gear 2.
        int gear = 1 + (int)(car.currentSpeed / 25);
        Assert.Equal(gear, car.currentGear);
        // Pitch rises within each gear; tracing 37 mph in gear 2 gives (37 + 25) / (25 × 3) + 1 ≈
        // 1.827, checked to three decimals.
        Assert.Equal((car.currentSpeed + 25 * (gear - 1)) / (25 * (2 * gear - 1)) + 1, car.engineAudioSource.pitch, 3);

        Input.SetAxis("Horizontal", 1);
        Run(0.2f);
        Assert.InRange(car.FL_WheelCollider.steerAngle, 15f, 29f);
        Assert.InRange(car.transform.eulerAngles.y, 10f, 90f);

        // A missing engine audio source must be tolerated: the next frame may not log a
        // NullReferenceException.
        car.engineAudioSource = null;
        Frame();
        Assert.False(Logged("NullReferenceException"));
    }

    [Fact]
    public void C1_OpponentsDriveThePathsNodesInOrder()
    {
        Load("Race");
        Run(8);
        Transform opponent = Object.FindObjectsOfType<OpponentControl>().First(o => o.enabled).transform;
        Transform[] nodes = RaceManager.instance.pathContainer.Cast<Transform>().ToArray();
        List<int> reached = new List<int>();
        for (int i = 0; i < 2000; i++)
        {
            Frame();
            // A node counts as reached while the opponent is within 10 m; an index is recorded
            // only when it differs from the last one, so lingering near a node adds it once.
            int near = System.Array.FindIndex(nodes, n => Vector3.Distance(n.position, opponent.position) < 10);
            if (near >= 0 && (reached.Count == 0 || reached.Last() != near)) reached.Add(near);
        }
        Assert.True(reached.Count > 12);
        // Each reached node must follow the previous one, wrapping from the last back to 0, so no
        // node is skipped or visited out of order.
        for (int i = 1; i < reached.Count; i++) Assert.Equal((reached[i - 1] + 1) % nodes.Length, reached[i]);
    }

    [Fact]
    public void C1_BrakingStopsThenReversesUpTo25Mph()
    {
        Car_Controller car = Started();
        Place(car, Vector3.zero, 20);
        Input.SetAxis("Vertical", -1);
        Run(0.5f);
        Assert.True(Speed(car) < 10);
        Run(6);
        // After braking below 10 m/s, the car moves backwards in its own frame and reverse speed
        // levels out at about 25 mph.
        Assert.True(car.reversing);
        Assert.True(car.transform.InverseTransformDirection(car.GetComponent<Rigidbody>().velocity).z < 0);
        Assert.InRange(car.currentSpeed, 24, 26);
    }

    [Fact]
    public void C2_HeldDuringCountdown()
    {
        Load("Race");
        Input.SetAxis("Vertical", 1);
        Input.SetAxis("Horizontal", 1);
        Run(2);
        Car_Controller car = GameObject.FindWithTag("Player").GetComponent<Car_Controller>();
        Vector3 grid = car.transform.position;
        Run(1);
        Assert.False(RaceManager.instance.raceStarted);
        Assert.Equal(0f, car.FL_WheelCollider.steerAngle);
        foreach (WheelCollider wheel in car.GetComponentsInChildren<WheelCollider>())
        {
            Assert.Equal(0f, wheel.motorTorque);
            // While the race has not started, every wheel has no motor torque and full
            // brakeTorque, the front wheels stay straight and the car does not move.
            Assert.Equal(car.brakeTorque, wheel.brakeTorque);
        }
        Assert.Equal(grid, car.transform.position);
    }

    [Fact]
    public void C3_NitroBoostsDrainsAndRegenerates()
    {
        Car_Controller car = Started();
        int money = PlayerData.currency;
        Input.SetAxis("Vertical", 1);
        Input.Hold("LeftShift");
        Run(0.5f);
        Assert.True(Played("nitro") && car.nitroAudioSource.isPlaying);
        Assert.True(car.nitroGroup.active);
        Assert.All(car.nitroGroup.GetComponentsInChildren<ParticleSystem>(), p => Assert.True(p.emission.rate.constantMax > 0));

        Input.Release("LeftShift");
        Frame();
        // The currency drop counts the nitro steps in 0.5 s, 25 or 26 accepted; each step drains
        // 0.25 × 0.02 = 0.005, so 25 steps leave 1 − 0.125 = 0.875.
        int steps = money - PlayerData.currency;
        Assert.InRange(steps, 25, 26);
        float left = car.nitroCapacity;
        Assert.Equal(1 - 0.25f * 0.02f * steps, left, 4);
        Run(0.5f);
        // After release the capacity refills over 0.5 s but not past 0.99, with no further charge
        // and every emission rate back at zero.
        Assert.InRange(car.nitroCapacity, left + 0.001f, 0.99f);
        Assert.Equal(money - steps, PlayerData.currency);
        Assert.All(car.nitroGroup.GetComponentsInChildren<ParticleSystem>(), p => Assert.Equal(0f, p.emission.rate.constantMax));
    }

    [Theory]
    [InlineData("Race", 1f)]
    [InlineData("Race5", 0.5f)]
    public void C3_NitroSwitchRefillsExceptInMissions(string scene, float refilled)
    {
        // With the NitroSwitch slider at 1, half-empty nitro is refilled to 1 in Race but stays at
        // 0.5 in Race5, which is given 40 s before the car is taken.
        Car_Controller car = Started(scene, scene == "Race" ? 8 : 40);
        car.nitroCapacity = 0.5f;
        SliderOf("NitroSwitch").value = 1;
        Input.SetAxis("Vertical", 1);
        Run(0.1f);
        Assert.Equal(refilled, car.nitroCapacity);
    }

    [Fact]
    public void C4_SlipstreamBehindACarAhead()
    {
        Car_Controller car = Started(keep: 1);
        GameObject other = Object.FindObjectsOfType<Statistics>().First(r => r.tag != "Player").gameObject;
        other.GetComponent<Rigidbody>().isKinematic = true;
        Input.SetAxis("Vertical", 1);

        // Gain moves the kinematic other car, restarts the player at the origin at 15 m/s and
        // returns the speed that full throttle adds in 0.3 s.
        float Gain(Vector3 otherAt)
        {
            other.transform.position = otherAt;
            Place(car, Vector3.zero, 15);
            float before = Speed(car);
            Run(0.3f);
            return Speed(car) - before;
        }
        float alone = Gain(new Vector3(50, 0.3f, 0));
        float behind = Gain(new Vector3(0, 0.3f, 17));
        // Alone, the other car sits 50 m to the side; behind, 17 m dead ahead. The extra gain must
        // be slipstreamBoost/1000 per second over 0.3 s: a boost of 100 adds 0.1 × 0.3 = 0.03 m/s.
        Assert.Equal(car.slipstreamBoost / 1000f * 0.3f, behind - alone, 2);
    }

    [Fact]
    public void C5_CrashesDamageTheCarWithWarnings()
    {
        Car_Controller car = Started();
        GameObject wall = new GameObject("Wall");
        wall.AddComponent<SphereCollider>().radius = 1.5f;
        wall.transform.position = new Vector3(0, 0.3f, 4);
        Slider damage = SliderOf("Damage");
        string info = null;
        // Hit sets the damage slider to a start value, drives into the wall at the given speed for
        // 0.5 s and keeps the RaceInfo text.
        void Hit(float speed, float from)
        {
            damage.value = from;
            Place(car, Vector3.zero, speed);
            Run(0.5f);
            info = TextOf("RaceInfo");
        }

        Hit(4, 0);
        Assert.Equal(0, damage.value);
        Assert.DoesNotContain(AudioSource.played, c => c.StartsWith("crash"));

        Hit(12, 0);
        Assert.Contains(AudioSource.played, c => c.StartsWith("crash"));
        Assert.InRange(damage.value, 3, 5);
        Assert.False(Played("dumbass"));

        // At 12 m/s a hit adds 3 to 5 from 0; with that gain, starts of 48, 98, 168 and 178 end
        // near 51–53, 101–103, 171–173 and 181–183, each with its own warning clip.
        Hit(12, 48);
        Assert.True(Played("dumbass"));
        Hit(12, 98);
        Assert.True(Played("watchyourdamage"));
        Assert.Equal("Tap F key (or Y button) to repair some damage!", info);
        Run(5);
        Hit(12, 168);
        Assert.True(Played("wreckyourcar"));
        Assert.Equal("", TextOf("RaceInfo"));
        Hit(12, 178);
        Assert.True(Played("abouttoexplode"));
        Assert.Equal("Tap F key (or Y button) to repair some damage!", info);
    }

    [Theory]
    [InlineData(true, true)]
    [InlineData(false, false)]
    public void C6_LongFastJumpCallsTheLine(bool nitro, bool called)
    {
        // The car's own AI drives it along the path over Race30's ramp (4 m high): with nitro it
        // leaves the edge near 70 mph and flies about 2 s; without, near 45 mph.
        Car_Controller car = Started("Race30", 18);
        car.GetComponent<PlayerControl>().enabled = false;
        car.GetComponent<OpponentControl>().enabled = true;
        car.usingNitro = nitro;
        float top = 0;
        for (int i = 0; i < 350; i++)
        {
            Frame();
            top = System.Math.Max(top, car.transform.position.y);
        }
        Assert.True(top > 5); // it flew off the edge
        // Either jump call clip is expected only on the nitro run.
        Assert.Equal(called, Played("whatajump1") || Played("whatajump2"));
    }
}
