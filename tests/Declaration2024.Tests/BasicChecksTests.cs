/*
 * Checks the input validators of BasicChecks by the error code they return for each value, and
 * that a DecimalTextBox shown in a headless window keeps only digits and the decimal separator
 * when text is typed one key at a time. A result of 0 means the value was accepted.
 */
using System.Globalization;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Declaration2024.Controls;
using MathFunc;

namespace Declaration2024.Tests;

public class BasicChecksTests
{
    /// <summary>
    /// Both correct numbers pass in Both mode; a wrong last digit gives 5; a mode that does not fit
    /// the length gives 3 or 4; a bad length gives 2; any character other than a digit gives 7,
    /// including a leading sign; blanks give 1.
    /// </summary>
    [Theory]
    [InlineData("7707083893", CheckInnTypeEnum.Both, 0)]
    [InlineData("500100732259", CheckInnTypeEnum.Both, 0)]
    [InlineData("7707083893", CheckInnTypeEnum.UInn, 0)]
    [InlineData("500100732259", CheckInnTypeEnum.FInn, 0)]
    [InlineData("7707083894", CheckInnTypeEnum.Both, 5)]
    [InlineData("500100732258", CheckInnTypeEnum.FInn, 5)]
    [InlineData("500100732259", CheckInnTypeEnum.UInn, 3)]
    [InlineData("7707083893", CheckInnTypeEnum.FInn, 4)]
    [InlineData("12345", CheckInnTypeEnum.Both, 2)]
    [InlineData("77070838AB", CheckInnTypeEnum.Both, 7)]
    [InlineData("+707083893", CheckInnTypeEnum.Both, 7)]
    [InlineData("-00100732259", CheckInnTypeEnum.FInn, 7)]
    [InlineData("  ", CheckInnTypeEnum.Both, 1)]
    public void CheckINN(string inn, CheckInnTypeEnum mode, int expected)
    {
        Assert.Equal(expected, BasicChecks.CheckINN(inn, mode));
    }

    [Theory]
    [InlineData("773601001", 0)]
    [InlineData("77360100", 2)]
    [InlineData("", 1)]
    public void CheckKPP(string kpp, int expected)
    {
        Assert.Equal(expected, BasicChecks.CheckKPP(kpp));
    }

    [Theory]
    [InlineData("45382000", 0)]
    [InlineData("45382000001", 0)]
    [InlineData("4538200", 2)]
    [InlineData(null, 1)]
    public void CheckOKTMO(string? oktmo, int expected)
    {
        // The null in the data is passed on as it is, so this case shows that a missing OKTMO
        // gives 1 rather than an exception.
        Assert.Equal(expected, BasicChecks.CheckOKTMO(oktmo!));
    }

    /// <summary>
    /// Only the last group changes between the first two cases, so 3 is the result for a wrong
    /// check number; spaces in place of dashes, or a leading sign, give 4; a short last group gives
    /// 2.
    /// </summary>
    [Theory]
    [InlineData("123-456-789-070", 0)]
    [InlineData("123-456-789-071", 3)]
    [InlineData("123 456 789 070", 4)]
    [InlineData("+23-456-789-070", 4)]
    [InlineData("123-456-789-07", 2)]
    public void CheckERN(string ern, int expected)
    {
        Assert.Equal(expected, BasicChecks.CheckERN(ern));
    }

    [AvaloniaFact]
    public void DecimalTextBoxTakesANumberTypedKeyByKeyAndNoLetters()
    {
        var box = new DecimalTextBox();
        var window = new Window { Content = box };
        window.Show();
        box.Focus();
        // The separator is read from the current culture, so the test holds under either a comma
        // or a point.
        string separator = NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;
        // The Latin and Cyrillic letters are typed between the digits, so the expected text shows
        // that each of them was dropped and the digits around them were kept.
        foreach (var text in new[] { "1", "a", separator, "5", "б" })
            window.KeyTextInput(text);
        Assert.Equal("1" + separator + "5", box.Text);
    }
}
