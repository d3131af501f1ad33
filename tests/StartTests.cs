/*
 * Boots from the Loading scene and checks that the bar fills while loading, then that loading MENU
 * again leaves each manager present exactly once and shows 1000 coins with no logged errors.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class StartTests
{
    [Fact]
    public void BootFillsTheLoadingBarThenMenuHasEachManagerOnceAndTheStartingCoins()
    {
        Game.Boot("Loading");
        Image bar = Game.Find<Loading>().loadingBarImage;
        var fills = new List<float>();
        Game.Until(() =>
        {
            // The fill is sampled every frame until MENU becomes active; at some point it must
            // have been below half and at another point reached 0.9.
            if (bar != null) fills.Add(bar.fillAmount);
            return SceneManager.GetActiveScene().name == "MENU";
        });
        Assert.True(fills.Max() >= 0.9f && fills.Min() < 0.5f);

        Engine.Run(0.5f);
        SceneManager.LoadScene("MENU");
        Engine.Run(0.5f);

        Assert.Single(Engine.FindAll<SoundsManager>());
        Assert.Single(Engine.FindAll<ScoreManager>());
        Assert.Single(Engine.FindAll<AdmobManager>());
        Assert.Single(Engine.FindAll<FirebaseManager>());
        Assert.Single(Engine.FindAll<MultiplayerManager>());
        Assert.Single(Engine.FindAll<UserManager>());
        Assert.Equal("1000", Game.Find<MenuHandler>().scoreText.text);
        Game.NoErrors();
    }
}
