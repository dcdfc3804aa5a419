// The start and the boot screens: title, options, credits, terms, kit preview.
using System;
using System.IO;
using System.Linq;
using ObjectPersistence;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class BootTests
    {
        [Fact]
        public void StartShowsTitleWithNewGameWhichOpensCareerCreation()
        {
            string shown = TestGame.Start();
            Assert.Contains("[screen GameIntro]", shown);
            Assert.Contains("continueButton: NEW GAME", shown);
            Assert.DoesNotContain("newGameButton", shown);
            Assert.Contains("[screen NewSelectTeam]", TestGame.Do("send continueButton OnClick"));
        }

        [Fact]
        public void SceneStartedAloneHasWhatTheFirstSceneLoadsBeforeItSoItsBackWorks()
        {
            Assert.Contains("NavButton1: BACK", TestGame.Start("Options"));
            Assert.Contains("[screen GameIntro]", TestGame.Do("send NavButton1 OnClick"));
            TestGame.Start("Login");
            Assert.Contains("[screen Hub]", TestGame.Do("send Login OnBackClicked"));
            TestGame.Start("PitchingTest");
            Assert.Contains("[screen MicroGames]", TestGame.Do("send GameManager OnBackButtonClicked"));
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void OptionsKeepVolumesForTheNextStartPickLanguageAndRestoreNothing()
        {
            TestGame.Start();
            Assert.Contains("musicHighButton: MUSIC HIGH (pressed)", TestGame.Do("send optionsButton OnClick"));
            TestGame.Do("send musicLowButton OnClick");
            string shown = TestGame.Do("send sfxOffButton OnClick");
            Assert.Contains("musicLowButton: MUSIC LOW (pressed)", shown);
            Assert.Contains("sfxOffButton: SFX OFF (pressed)", shown);
            Assert.Contains("language: [Spanish]", TestGame.Do("send language OnItemClick Spanish"));
            Assert.Equal("Spanish", Localization.instance.currentLanguage);
            Assert.Equal("Atrás", Localization.instance.Get("Back"));

            Assert.Contains("text: Restore transactions succeeded.", TestGame.Do("send restorePurchasesButton OnClick"));   // the store owns nothing
            TestGame.Do("send okButton OnClick");
            Assert.False(CYVERAGameState.Instance.HasCoinDoubler || CYVERAGameState.Instance.HasMLBuckDoubler);

            TestGame.Start(keepData: true);
            Assert.Equal(0.5f, AudioController.GetCategoryVolume("USER_MUSIC"));
            Assert.Equal(0f, AudioController.GetCategoryVolume("USER_SFX"));
            Assert.Contains("musicLowButton: MUSIC LOW (pressed)", TestGame.Do("send optionsButton OnClick"));
        }

        [Fact]
        public void CreditsRollGroupByGroupAndGoBackToOptions()
        {
            TestGame.Start();
            TestGame.Do("send optionsButton OnClick");
            string shown = TestGame.Do("send NavButton4 OnClick");
            Assert.Contains("[screen Credits]", shown);
            Assert.Contains(DataManager.CreditsDb.m_creditsData.Legal, shown);
            string firstGroup = DataManager.CreditsDb.m_creditsData.CreditsDataCreditsGroups[0].GroupName;
            Assert.DoesNotContain("group: " + firstGroup, shown);
            Assert.Contains("group: " + firstGroup, TestGame.Do("wait 6"));
            shown = TestGame.Do("send NavButton1 OnClick");
            Assert.Contains("[screen Options]", shown);
            Assert.DoesNotContain("[screen Credits]", shown);
        }

        [Fact]
        public void TermsShowTheTextOpenTheLinksAndGoBack()
        {
            TestGame.Start();
            Assert.Contains("copyright: ", TestGame.Do("send termsButton OnClick"));
            var console = Console.Out;
            var printed = new StringWriter();
            Console.SetOut(printed);
            try
            {
                TestGame.Do("send termsOfUseButton OnClick");
                TestGame.Do("send mobileTermsButton OnClick");
                TestGame.Do("send privacyPolicyButton OnClick");
            }
            finally { Console.SetOut(console); }
            Assert.Equal(3, printed.ToString().Split('\n').Count(l => l.StartsWith("[OpenURL] http://")));
            string shown = TestGame.Do("send NavButton1 OnClick");
            Assert.DoesNotContain("[screen TermsAndConditions]", shown);
            Assert.Contains("[screen GameIntro]", shown);
        }

        [Fact]
        public void KitPreviewCompositesHomeAndAwayUniformsCyclesTeamsAndGoesBackToTheTitle()
        {
            TestGame.Start();
            Assert.Contains("teamLabel: Team: ", TestGame.Do("send kitPreviewButton OnClick"));
            ITeam team = DataManager.Instance.TeamDataStore.GetTeams().First();
            Color32 Pixel() => ((Texture2D)UiAssetCache.PlayerUniformTexture).GetPixels32()[0];
            Color32 Team(ColorComponent c) => DataManager.Instance.ColourStore.GetUnityColor(team, c);
            Assert.Equal(Team(ColorComponent.PrimaryColour), Pixel());
            Assert.Contains(" - away", TestGame.Do("send homeAwayButton OnClick"));
            Assert.Equal(Team(ColorComponent.SecondaryColour), Pixel());
            Assert.NotNull(UiAssetCache.PlayerNumberTexture);
            ITeam last = DataManager.Instance.TeamDataStore.GetTeams().Last();
            Assert.Contains("teamLabel: Team: " + last.ShortName.ToUpper(), TestGame.Do("send prevTeamButton OnClick"));
            Assert.Contains("teamLabel: Team: " + team.ShortName.ToUpper(), TestGame.Do("send nextTeamButton OnClick"));
            Assert.DoesNotContain("[screen KitPreview]", TestGame.Do("send backButton OnClick"));
            Assert.Contains("[screen MicroGames]", TestGame.Do("send tutorialsButton OnClick"));   // practice
        }
    }
}
