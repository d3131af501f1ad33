/*
 * Checks the cowry helpers of TalbeNoUtilities: how four shell faces are counted, how faces become
 * a digit string and back, and which values the random and fixed throws may give.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RulesTests
{
    /// <summary>
    /// Two ones count 2, yet four ones count 8, so the count is not a plain sum of the faces.
    /// </summary>
    [Theory]
    [InlineData(new[] { 0, 1, 0, 1 }, 2)]
    [InlineData(new[] { 1, 1, 1, 1 }, 8)]
    public void CowryCountIsTheShellsFaceZeroAndFourOnesCountEight(int[] faces, int count)
    {
        Assert.Equal(count, TalbeNoUtilities.GetCountOfCowryFromIntArrays(faces));
    }

    [Fact]
    public void CowryFacesSurviveTheStringRoundTripSentToPeers()
    {
        int[] faces = { 1, 0, 0, 1 };
        string text = TalbeNoUtilities.GetStringOfIntArray(faces);
        Assert.Equal("1001", text);
        Assert.Equal(faces, TalbeNoUtilities.GetIntArrayOfString(text));
    }

    [Fact]
    public void RandomThrowsAreZerosAndOnesAndTheFixedThrowNeverScoresEight()
    {
        for (int i = 0; i < 200; i++)
        {
            Assert.All(TalbeNoUtilities.GetRandomArrayOfCowry(), f => Assert.True(f == 0 || f == 1));
            Assert.NotEqual(8, TalbeNoUtilities.GetCountOfCowryFromIntArrays(TalbeNoUtilities.GetFixedArrayOfCowry()));
        }
    }
}
