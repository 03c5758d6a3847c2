using Acme.Gui;
using Ads;
using com.example.ucpaysdk;
using DefaultNamespace.ModernShop;
using ModernShop.Other;
using Quests;
using Save;
using Stubs;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts on a new device: a fresh scene, store, pay SDK and saved data, and the example's
/// catalogue, which the installers are run over as the host runs them.
/// </summary>
public abstract class Fixture
{
    protected const string Store = Catalogue.Store;
    protected readonly Catalogue Catalogue;

    protected Fixture()
    {
        PlayerPrefs.DeleteAll();
        IapStore.Reset();
        PayManager.Reset();
        RewardedVideo.FailNext = false;
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Host.LoadScene("Game", 2);
        QuestManager.IsNowSuperboxQuestActive = null;
        SaveGameManager.SandboxEnabled = false;
        RedMarkerForModernShopManager.FreeRubricClicked = false;
        ModernShopManager.NeedOpenRubric = null;
        CanvasHelper.WidthCoef = 1f;
        Catalogue = new Catalogue();
    }
}
