/*
 * A swipe slides the level 1 block until its pin stops it, while a blocked swipe leaves it in
 * place with a sound.
 */
using UnityEngine;
using Xunit;

public class SlideTests : GameTest
{
    [Fact]
    public void A_swipe_slides_a_block_until_its_pin_stops_it_and_a_blocked_block_shakes_in_place()
    {
        Start();
        Transform block = Find<ElementManager>("Block").transform;

        Play("swipe -2 0 left");
        Assert.Equal(new Vector2(-2, 0), (Vector2)block.position);
        Assert.Contains("block-blocked", output.ToString());

        Play("swipe -2 0 right");
        Assert.Equal(new Vector2(2, 0), (Vector2)block.position);
    }
}
