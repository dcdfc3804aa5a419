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
        public void OptionsKeepVolumesForTheNextStartPickLanguageAndRestoreNothing()
        {
            TestGame.Start();
            Assert.Contains("musicHighButton: MUSIC HIGH (pressed)", TestGame.Do("send GameIntro OnOptionsClicked"));
            TestGame.Do("send musicLowButton OnClick");
            string shown = TestGame.Do("send sfxOffButton OnClick");
            Assert.Contains("musicLowButton: MUSIC LOW (pressed)", shown);
            Assert.Contains("sfxOffButton: SFX OFF (pressed)", shown);
            Assert.Contains("language: [Spanish]", TestGame.Do("send language OnItemClick Spanish"));
            Assert.Equal("Spanish", Localization.instance.currentLanguage);
            Assert.Equal("Atrás", Localization.instance.Get("Back"));

            shown = TestGame.Do("send Options OnRefreshPurchasesClick");
            Assert.Contains("[popup ModalPopup]", shown);
            Assert.Contains("caption: Error", shown);
            TestGame.Do("send okButton OnClick");
            Assert.False(CYVERAGameState.Instance.HasCoinDoubler || CYVERAGameState.Instance.HasMLBuckDoubler);

            TestGame.Start(keepData: true);
            Assert.Equal(0.5f, AudioController.GetCategoryVolume("USER_MUSIC"));
            Assert.Equal(0f, AudioController.GetCategoryVolume("USER_SFX"));
            Assert.Contains("musicLowButton: MUSIC LOW (pressed)", TestGame.Do("send GameIntro OnOptionsClicked"));
        }

        [Fact]
        public void CreditsRollGroupByGroupAndGoBackToOptions()
        {
            TestGame.Start();
            TestGame.Do("send GameIntro OnOptionsClicked");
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
            Assert.Contains("copyright: ", TestGame.Do("send GameIntro OnTermsAndConditionsClicked"));
            var console = Console.Out;
            var printed = new StringWriter();
            Console.SetOut(printed);
            try
            {
                TestGame.Do("send TermsAndConditions OnTermsClicked");
                TestGame.Do("send TermsAndConditions OnMobileTermsClicked");
                TestGame.Do("send TermsAndConditions OnPrivacyPolicyClicked");
            }
            finally { Console.SetOut(console); }
            Assert.Equal(3, printed.ToString().Split('\n').Count(l => l.StartsWith("[OpenURL] http://")));
            string shown = TestGame.Do("send NavButton1 OnClick");
            Assert.DoesNotContain("[screen TermsAndConditions]", shown);
            Assert.Contains("[screen GameIntro]", shown);
        }

        [Fact]
        public void KitPreviewCompositesHomeAndAwayUniformsFromTheTeamColours()
        {
            TestGame.Start();
            Assert.Contains("teamLabel: Team: ", TestGame.Do("send GameIntro OnKitPreviewClicked"));
            ITeam team = DataManager.Instance.TeamDataStore.GetTeams().First();
            Color32 Pixel() => ((Texture2D)UiAssetCache.PlayerUniformTexture).GetPixels32()[0];
            Color32 Team(ColorComponent c) => DataManager.Instance.ColourStore.GetUnityColor(team, c);
            Assert.Equal(Team(ColorComponent.PrimaryColour), Pixel());
            Assert.Contains(" - away", TestGame.Do("send KitPreview OnToggleHomeClicked"));
            Assert.Equal(Team(ColorComponent.SecondaryColour), Pixel());
            Assert.NotNull(UiAssetCache.PlayerNumberTexture);
        }
    }
}
