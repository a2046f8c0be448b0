/*
 * Checks how the library manager builds its root items from a saved library, by rendering them as
 * a text tree and comparing that with expected strings. The tests cover English and French texts,
 * merging of same-named categories, a null library, and how the montage scene receives the
 * library. Each test starts from the fresh Host that SceneTest builds.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using OneShot.Managers;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Zalnorel.Core;

public class LibraryTests : SceneTest
{
    [Fact]
    public void TreeInEnglish()
    {
        Assert.Equal("DESIGNER[Designer](Surfaces[Client](Paving:1,Lawn:1),Steps:1) Objects[Client](Pools:2)", Tree());
        Assert.Equal("DESIGNER", Host.Library.designerButtonName);
    }

    [Fact]
    public void TreeInFrenchFallsBackToTheDefaultText()
    {
        // French is set only around the reload and then put back, yet the names stay French, so
        // they are fixed when ReloadLibraryItems runs.
        PlayerPrefs.SetString(StaticStrings.languageSaveId, "fr");
        Host.Library.ReloadLibraryItems();
        PlayerPrefs.SetString(StaticStrings.languageSaveId, "en");
        // Lawn, Objects and Pools keep their English text because no French text replaces them.
        Assert.Equal("CONCEPTEUR[Designer](Revêtements[Client](Dallage:1,Lawn:1),Escaliers:1) Objects[Client](Pools:2)", Tree());
        Assert.Equal("CONCEPTEUR", Host.Library.designerButtonName);
    }

    [Fact]
    public void RootsAndSubItemsOfOneNameMergeAndEnglishNamesGiveTheIcons()
    {
        // Equipment and EQUIPMENT become one upper-cased root, and their Lights categories merge
        // into Spots:1,Strips:1; the empty {} categories add no items, so Hardscape prints ().
        Host.Library.SaveOsLibrary(JsonConvert.DeserializeObject<OSLib>(@"{'Categories':[
            {'Texts':{'en':'Equipment'},'Categories':[{'Texts':{'en':'Lights'},'Categories':[{'Texts':{'en':'Spots'},'Objects':[{}]}]}]},
            {'Texts':{'en':'EQUIPMENT'},'Categories':[{'Texts':{'en':'Lights'},'Categories':[{'Texts':{'en':'Strips'},'Objects':[{}]},{}]}]},
            {'Texts':{'en':'Hardscape'},'Categories':[{}]},{'Texts':{'en':'Landscape'},'Categories':[{}]},{'Texts':{'en':'Spa'},'Categories':[{}]}]}"));
        // Icon labels follow the English name: Equipement, Amenagement and Landscape, with Client
        // for the rest.
        Assert.Equal("EQUIPMENT[Equipement](Lights[Client](Spots:1,Strips:1)) HARDSCAPE[Amenagement]() LANDSCAPE[Landscape]() SPA[Client]()", Tree());
        Assert.Equal("EQUIPMENT", Host.Library.equipmentButtonName);
        Assert.Equal("HARDSCAPE", Host.Library.hardScapeButtonName);
    }

    [Fact]
    public void WithoutALibraryNothingIsBuilt()
    {
        var log = Capture(() =>
        {
            Host.Library.SaveOsLibrary(null);
            Host.Library.ReloadLibraryItems();
            Host.Library.PrepareLibItemsData();
        });
        // Each of the three calls logs the null-library message once.
        Assert.Equal(3, Regex.Matches(log, "OSLibraries is null").Count);
        Assert.Empty(Host.Library.libRootItems);
    }

    [Fact]
    public void MontageSceneHandsTheLibraryOnAndNewMontageResetsTheUiUntilDisabled()
    {
        Assert.Same(Host.OsLib, MontageController.om.library);
        // Clearing both sides before reloading shows that loading Montage hands on whatever
        // OSLibraries holds.
        MontageController.om.setLibrary(null);
        SceneManager.LoadScene("MainMenu");
        Host.Library.OSLibraries = null;
        SceneManager.LoadScene(StaticStrings.SceneNames.Montage);
        Assert.Null(MontageController.om.library);
        Assert.Contains("Reset UI Montage elements", Capture(() => UsefullEvents.NewMontage()));
        // Once Managers is destroyed, NewMontage is unsubscribed, and a new Montage load no longer
        // passes on the restored library.
        Object.Destroy(Host.Managers);
        Assert.Null(UsefullEvents.NewMontage);
        Host.Library.OSLibraries = Host.OsLib;
        SceneManager.LoadScene(StaticStrings.SceneNames.Montage);
        Assert.Null(MontageController.om.library);
    }

    private string Tree() => string.Join(" ", Host.Library.libRootItems.Select(Item));

    /// <summary>
    /// The text is Name[IconLabel](sub-items, then objects as name:count), for example
    /// Surfaces[Client](Paving:1,Lawn:1).
    /// </summary>
    private static string Item(LibRootItem item) =>
        $"{item.Name}[{item.IconLabel}]({string.Join(",", item.SubItems.Select(Item).Concat(item.ObjItems.Select(o => $"{o.Name}:{o.ListObjects.Count}")))})";
}
