// Example of the test style (to be replaced by the area test files).
using UnityEngine;
using Xunit;

public class ScratchTests : Game
{
    [Fact]
    public void C1_DriveFromTheKeyboard()
    {
        Load("Race");
        Run(8);
        Car_Controller car = GameObject.FindWithTag("Player").GetComponent<Car_Controller>();
        Input.SetAxis("Vertical", 1);
        Run(5);
        Assert.True(car.currentSpeed > 30);
    }
}
