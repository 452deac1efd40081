/*
 * Drives the calculator screens through the shared Player harness and checks what each screen
 * shows. The constructor saves default settings, starts the app, finds the CalculationManager and
 * opens the calculator screen, so every test begins there. Most steps go through Do command
 * strings or Type on the input field, and the test then reads the visible text fields. Private
 * input fields of the manager are read by reflection through Input. Static state such as
 * CalculationManager.errorInIF and Calculator.zwischenablage is asserted straight after the call
 * that should set it.
 */
using System.Linq;
using TMPro;
using Xunit;

public class CalculatorTests : Player
{
    readonly CalculationManager calc;

    public CalculatorTests()
    {
        // Settings are saved with no change before Start, and Find runs after Start, so the
        // manager under test belongs to the freshly started app.
        SaveSettings(s => { });
        Start();
        calc = Find<CalculationManager>();
        Do("MainManager.calculatorScreen = true");
    }

    /// <summary>
    /// Text of the live result label, read again on each access so an assertion sees the value
    /// after the latest input.
    /// </summary>
    string Result
    {
        get { return calc.txt_CalculatorResult.text; }
    }

    [Fact]
    public void FreeCalculatorShowsTheResultOfTheTypedExpression()
    {
        // Both flags are set before typing, so the result label is expected to be active for the
        // free calculator.
        Do("CalculationManager.mainScreen = false");
        Do("CalculationManager.calculatorScreen = true");
        Do("CalculationManager.IF_CalculatorInput = 2+3*4");
        Assert.Equal("14", Result);
        Assert.True(calc.txt_CalculatorResult.gameObject.activeInHierarchy);

        // A term cut off after an operator is expected to leave the last good result "14" in place
        // and raise no visible error.
        Do("CalculationManager.IF_CalculatorInput = 2+3*");
        Assert.Equal("14", Result);
        Assert.False(ErrorShown);
    }

    [Theory]
    [InlineData("sin(30)", 0.5)]
    [InlineData("asin(1)", 90)]
    [InlineData("cos(60)", 0.5)]
    [InlineData("acos(0)", 90)]
    [InlineData("tan(45)", 1)]
    [InlineData("atan(1)", 45)]
    [InlineData("sqrt(16)+2", 6)]
    [InlineData("squareroot(16)", 4)]
    [InlineData("root(27;3)", 3)]
    [InlineData("sq(3)", 9)]
    [InlineData("pow(2;10)", 1024)]
    [InlineData("log(2;8)", 3)]
    [InlineData("round(2.345;2)", 2.35)]
    [InlineData("abs(-3)", 3)]
    [InlineData("fac(4)", 24)]
    [InlineData("fac(13)", 6227020800)]
    [InlineData("ncr(35;2)", 595)]
    [InlineData("ncr(5;2)", 10)]
    [InlineData("npr(5;2)", 20)]
    [InlineData("2(3+1)", 8)]
    [InlineData("e", 2.718282)]
    [InlineData("pi", 3.141593)]
    public void FunctionsAndConstantsCalculateInDegrees(string term, double expected)
    {
        // Compares to four decimal places, so constants such as e and pi only need to match to
        // 2.7183 and 3.1416. Angles are degrees, so sin(30) is 0.5. fac(13) gives 6227020800,
        // which is larger than int.MaxValue. "2(3+1)" is expected to multiply implicitly, giving
        // 8.
        Assert.Equal(expected, Calculator.Calculate(term).d, 4);
        // The error flag is static and set by Calculator.Calculate, so a valid term must leave it
        // false.
        Assert.False(CalculationManager.errorInIF);
    }

    [Fact]
    public void RandStaysWithinItsBoundsAndABrokenTermIsAnError()
    {
        // Only 3 or 4 are accepted, so the upper bound 5 is expected to be exclusive.
        Assert.InRange(Calculator.Calculate("rand(3;5)").i, 3, 4);
        // The result is discarded; only the static error flag it sets is checked.
        Calculator.Calculate("2+*");
        Assert.True(CalculationManager.errorInIF);
    }

    [Fact]
    public void RadianModeAndResultsInPi()
    {
        calc.IF_CalculatorInput.Type("sin(90)");
        // After the mode switch sin(90) is taken in radians, so the label must equal Math.Sin(90),
        // about 0.89400, to five decimals.
        Do("CalculationManager.SetCalculatorMode");
        Assert.Equal("RAD", calc.txt_CalculatorMode.text);
        Assert.Equal(System.Math.Sin(90), double.Parse(Result), 5);

        calc.IF_CalculatorInput.Type("pi*3");
        // In this mode a multiple of pi is shown symbolically: pi*3 gives "3π", and a typed π
        // symbol with a sign gives "-2π".
        Assert.Equal("3π", Result);
        calc.IF_CalculatorInput.Type("-2*π");
        Assert.Equal("-2π", Result);
    }

    [Fact]
    public void EqualsPutsTheResultIntoTheInputAndAns()
    {
        calc.IF_CalculatorInput.Type("6*7");
        // Equals moves "42" into the input field and empties the result label; the value is then
        // reachable as ans, so ans+1 gives 43.
        Do("CalculationManager.Calculator_OnEquals");
        Assert.Equal("42", calc.IF_CalculatorInput.text);
        Assert.Equal("", Result);

        calc.IF_CalculatorInput.Type("ans+1");
        Assert.Equal("43", Result);
    }

    [Fact]
    public void BracketsAndTemplatesAreCompleted()
    {
        calc.IF_CalculatorInput.Type("2*(");
        // An opening bracket is completed to "()" and the caret is left at index 3, between the
        // two brackets.
        Assert.Equal("2*()", calc.IF_CalculatorInput.text);
        Assert.Equal(3, calc.IF_CalculatorInput.caretPosition);

        // Clearing the field first keeps the earlier "2*()" from being joined to the template.
        calc.IF_CalculatorInput.Type("");
        calc.IF_CalculatorInput.Type("pow");
        // A function name gets "()" added and the caret lands at index 4, inside the brackets.
        Assert.Equal("pow()", calc.IF_CalculatorInput.text);
        Assert.Equal(4, calc.IF_CalculatorInput.caretPosition);
    }

    [Fact]
    public void InsertButtonsWorkAtTheCaret()
    {
        calc.IF_CalculatorInput.Type("12");
        // After "12" the caret is at 2. The later insert of 5 gives "152", so the move left the
        // caret at 1.
        Do("CalculationManager.CalculatorInputMove true");
        Do("CalculationManager.InsertExpression 5");
        Assert.Equal("152", calc.IF_CalculatorInput.text);
        // Backspace removes the 5 just inserted, which shows the caret advanced past each insert.
        // "+ans" then lands at index 1, giving "1+ans2".
        Do("CalculationManager.InsertExpression backspace");
        Assert.Equal("12", calc.IF_CalculatorInput.text);
        Do("CalculationManager.InsertExpression +ans");
        Assert.Equal("1+ans2", calc.IF_CalculatorInput.text);
        // Buttons must not take focus away from the input field.
        Assert.True(calc.IF_CalculatorInput.isFocused);
    }

    TMP_InputField Input(string name)
    {
        // Reads a private instance field of the manager by name. A misspelt name makes GetField
        // return null, so the call fails with NullReferenceException instead of a failed
        // assertion.
        return (TMP_InputField)typeof(CalculationManager).GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(calc);
    }

    [Fact]
    public void TriangleFromTwoLegs()
    {
        Do("CalculationManager.BuildCalculationInputGroup 1");
        // Group 1 is the triangle form; it is expected to build eleven input fields.
        Assert.Equal(11, calc.calculationInputGroup.GetComponentsInChildren<TMP_InputField>().Length);
        Do("CalculationManager.IF_Dreieck_Seite_a = 3");
        Do("CalculationManager.IF_Dreieck_Seite_b = 4");
        Do("CalculationManager.Calculate");

        string[] fields = { "IF_Dreieck_Seite_c", "IF_Dreieck_Alpha", "IF_Dreieck_Beta", "IF_Dreieck_Gamma", "IF_Dreieck_Flaeche", "IF_Dreieck_Umfang", "IF_Dreieck_Höhe", "IF_Dreieck_HypAbs_q", "IF_Dreieck_HypAbs_p" };
        // From legs 3 and 4: c = sqrt(9 + 16) = 5, alpha = atan(3/4) = 36.8699°, beta = 53.1301°,
        // gamma = 90°, area = 3·4/2 = 6, perimeter = 12, height = 3·4/5 = 2.4, q = 4²/5 = 3.2, p =
        // 3²/5 = 1.8.
        Assert.Equal(new[] { "5", "36.8699", "53.1301", "90", "6", "12", "2.4", "3.2", "1.8" }, fields.Select(f => Input(f).text));

        // Calculating again on filled fields must keep both the given and the derived values.
        Do("CalculationManager.Calculate");
        Assert.Equal("3", Input("IF_Dreieck_Seite_a").text);
        Assert.Equal("5", Input("IF_Dreieck_Seite_c").text);
        Do("CalculationManager.Clear");
        Assert.Equal("", Input("IF_Dreieck_Seite_c").text);
    }

    [Fact]
    public void TheRightAngleAndTheHypotenuseToggleFollowEachOther()
    {
        Do("CalculationManager.BuildCalculationInputGroup 1");
        Do("CalculationManager.IF_Dreieck_Alpha = 90");
        // A 90° alpha is expected to switch on the matching hypotenuse toggle; the toggle is
        // private, hence the reflection.
        Assert.True(((UnityEngine.UI.Toggle)typeof(CalculationManager).GetField("toggleDreieck_Hyp_a", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(calc)).isOn);

        // Moving the hypotenuse toggle to b clears alpha and puts the right angle into beta.
        Do("CalculationManager.toggleDreieck_Hyp_b = true");
        Assert.Equal("", Input("IF_Dreieck_Alpha").text);
        Assert.Equal("90", Input("IF_Dreieck_Beta").text);

        Do("CalculationManager.IF_Dreieck_Seite_a = 6");
        Do("CalculationManager.IF_Dreieck_Seite_c = 8");
        Do("CalculationManager.Calculate");
        // With b as hypotenuse, a = 6 and c = 8 give b = sqrt(36 + 64) = 10.
        Assert.Equal("10", Input("IF_Dreieck_Seite_b").text);
    }

    [Fact]
    public void CircleFromRadiusWithAngleAndFromArea()
    {
        Do("CalculationManager.BuildCalculationInputGroup 2");
        Do("CalculationManager.IF_Kreis_Radius = 2");
        Do("CalculationManager.IF_Kreis_Zentriwinkel = 90");
        Do("CalculationManager.Calculate");
        string[] fields = { "IF_Kreis_Durchmesser", "IF_Kreis_Umfang", "IF_Kreis_Flaecheninhalt", "IF_Kreis_Kreisausschnitt", "IF_Kreis_Kreisbogen", "IF_Kreis_Bogenmaß" };
        // Radius 2 and angle 90°: diameter 4, circumference 4π = 12.56637, area 4π = 12.56637,
        // sector = area·90/360 = π, arc = circumference·90/360 = π, and radian measure π/2 =
        // 1.570796.
        Assert.Equal(new[] { "4", "12.56637", "12.56637", "3.141593", "3.141593", "1.570796" }, fields.Select(f => Input(f).text));

        Do("CalculationManager.Clear");
        // Working backwards from the area: r = sqrt(12.566371/π) rounds to 2, and the
        // circumference is again 4π.
        Do("CalculationManager.IF_Kreis_Flaecheninhalt = 12.566371");
        Do("CalculationManager.Calculate");
        Assert.Equal("2", Input("IF_Kreis_Radius").text);
        Assert.Equal("12.56637", Input("IF_Kreis_Umfang").text);
    }

    [Fact]
    public void LinearFunctionFromSlopeAndInterceptAndFromTwoPoints()
    {
        Do("CalculationManager.SetupLinFunktionenScreen");
        Do("CalculationManager.IF_anstieg = 2");
        Do("CalculationManager.IF_achsenabschnitt = -4");
        Do("CalculationManager.Calculate");
        // y = 2x − 4 has its zero at x = 2 and rises because the slope is positive.
        Assert.Equal("2", calc.IF_nullstelleLinF.text);
        Assert.Equal("steigend", calc.txt_monotonie.text);
        Do("CalculationManager.IF_x1LinF = 3");
        // Entering x1 = 3 fills y1 = 2·3 − 4 = 2, and y2 = 10 fills x2 = (10 + 4)/2 = 7, without
        // pressing Calculate.
        Assert.Equal("2", calc.IF_y1LinF.text);
        Do("CalculationManager.IF_y2LinF = 10");
        Assert.Equal("7", calc.IF_x2LinF.text);

        Do("CalculationManager.Clear");
        Do("CalculationManager.IF_x1LinF = 1");
        Do("CalculationManager.IF_y1LinF = 5");
        Do("CalculationManager.IF_x2LinF = 3");
        Do("CalculationManager.IF_y2LinF = 1");
        Do("CalculationManager.Calculate");
        // Points (1,5) and (3,1) give slope (1 − 5)/(3 − 1) = −2, intercept 5 + 2 = 7, zero 7/2 =
        // 3.5, and a falling line.
        Assert.Equal(new[] { "-2", "7", "3.5", "fallend" }, new[] { calc.IF_anstieg.text, calc.IF_achsenabschnitt.text, calc.IF_nullstelleLinF.text, calc.txt_monotonie.text });
    }

    [Fact]
    public void QuadraticFunctionFromBothForms()
    {
        Do("CalculationManager.SetupQuadrFunktionenScreen");
        Do("CalculationManager.IF_StreckungQuadrAllg = 1");
        Do("CalculationManager.IF_bQuadr = -2");
        Do("CalculationManager.IF_cQuadr = -3");
        Do("CalculationManager.Calculate");
        // x² − 2x − 3: vertex d = 2/2 = 1, e = −3 − 1 = −4, roots 1 ± 2, so 3 and −1.
        Assert.Equal(new[] { "1", "-4", "3", "-1" }, new[] { calc.IF_dQuadr.text, calc.IF_eQuadr.text, calc.IF_Nullstelle1Quadr.text, calc.IF_Nullstelle2Quadr.text });
        Assert.Equal("für x < 1 monoton fallend; \nfür x > 1 monoton steigend", calc.txt_montonieQuadr.text);
        Do("CalculationManager.IF_x1QuadrF = 4");
        // Typing x1 = 4 fills y1 = 16 − 8 − 3 = 5. y2 = 5 solves x² − 2x − 8 = 0, and both roots
        // are expected in one field as "-2; 4".
        Assert.Equal("5", calc.IF_y1QuadrF.text);
        Do("CalculationManager.IF_y2QuadrF = 5");
        Assert.Equal("-2; 4", calc.IF_x2QuadrF.text);

        Do("CalculationManager.Clear");
        Do("CalculationManager.IF_StreckungQuadrScheitelpunkt = -1");
        Do("CalculationManager.IF_dQuadr = 2");
        Do("CalculationManager.IF_eQuadr = 4");
        Do("CalculationManager.Calculate");
        // Vertex form −(x − 2)² + 4 expands to −x² + 4x, so b = 4, c = 0, and the roots are 0 and
        // 4.
        Assert.Equal(new[] { "-1", "4", "0", "4", "0" }, new[] { calc.IF_StreckungQuadrAllg.text, calc.IF_bQuadr.text, calc.IF_cQuadr.text, calc.IF_Nullstelle1Quadr.text, calc.IF_Nullstelle2Quadr.text });
        Assert.Equal("für x < 2 monoton steigend; \nfür x > 2 monoton fallend", calc.txt_montonieQuadr.text);

        Do("CalculationManager.Clear");
        Do("CalculationManager.IF_StreckungQuadrAllg = 1");
        Do("CalculationManager.IF_bQuadr = 2");
        Do("CalculationManager.Calculate");
        // With c left empty the expected results treat it as 0. x² + 2x has vertex (−1, −1) and
        // roots 0 and −2.
        Assert.Equal(new[] { "0", "-1", "-1", "0", "-2" }, new[] { calc.IF_cQuadr.text, calc.IF_dQuadr.text, calc.IF_eQuadr.text, calc.IF_Nullstelle1Quadr.text, calc.IF_Nullstelle2Quadr.text });
    }

    [Fact]
    public void UnitConverterConvertsBothWaysSwapsAndRounds()
    {
        Do("CalculationManager.unitConverterScreen = true");
        // The expected category count is four.
        Assert.Equal(4, calc.drop_Einheiten_Kategorien.options.Count);
        Do("CalculationManager.drop_Einheit_links = 4");
        Do("CalculationManager.drop_Einheit_rechts = 3");
        Do("CalculationManager.IF_Einheiten_links = 1");
        // For the chosen unit pair the factor is expected to be 1000 from left to right, and 2500
        // on the right gives 2.5 on the left.
        Assert.Equal("1000", calc.IF_Einheiten_rechts.text);
        Do("CalculationManager.IF_Einheiten_rechts = 2500");
        Assert.Equal("2.5", calc.IF_Einheiten_links.text);
        Do("CalculationManager.IF_Einheiten_rechts = 2+*");
        // A broken term shows "Error" on the opposite side and leaves the typed text untouched.
        Assert.Equal(new[] { "Error", "2+*" }, new[] { calc.IF_Einheiten_links.text, calc.IF_Einheiten_rechts.text });
        Do("CalculationManager.IF_Einheiten_rechts = 2500");

        Do("CalculationManager.drop_Einheit_links = 0");
        Do("CalculationManager.SwitchUnit");
        // After the unit change the default rounding turns the small result into "0". Four digits
        // on the slider give 0.0025.
        Assert.Equal("0", calc.IF_Einheiten_rechts.text);
        Do("CalculationManager.slider_digits = 4");
        Assert.Equal("0.0025", calc.IF_Einheiten_rechts.text);
        Do("CalculationManager.SwapUnits");
        // Swapping exchanges both values and the dropdowns, so the left dropdown takes the former
        // right index 3.
        Assert.Equal(new[] { "0.0025", "2.5" }, new[] { calc.IF_Einheiten_links.text, calc.IF_Einheiten_rechts.text });
        Assert.Equal(3, calc.drop_Einheit_links.value);

        Do("CalculationManager.drop_Einheiten_Kategorien = 2");
        // Category 2 is expected to hold ten units.
        Assert.Equal(10, calc.drop_Einheit_links.options.Count);
        Do("CalculationManager.drop_Einheit_links = 8");
        Do("CalculationManager.IF_Einheiten_links = 1");
        Assert.Equal("1000", calc.IF_Einheiten_rechts.text);
        Do("CalculationManager.IF_Einheiten_links = 0");
        // Zero converts to "0" rather than an error.
        Assert.Equal("0", calc.IF_Einheiten_rechts.text);
    }

    [Fact]
    public void ControlCopiesPastesAndClearsButNotIntoAReadOnlyField()
    {
        Do("CalculationManager.unitConverterScreen = true");
        Do("CalculationManager.IF_Einheiten_rechts = 42");
        // Shortcuts act on the field under the pointer, so it is pointed at before each key
        // combination.
        Do("point CalculationManager.IF_Einheiten_rechts");
        Do("key LeftControl+C");
        // Copy puts the field text into the app's own clipboard, Calculator.zwischenablage.
        Assert.Equal("42", Calculator.zwischenablage.s);

        Do("CalculationManager.IF_Einheiten_links = 7");
        Do("point CalculationManager.IF_Einheiten_links");
        Do("key LeftControl+V");
        // Paste replaces the "7" instead of adding to it.
        Assert.Equal("42", calc.IF_Einheiten_links.text);
        Do("key LeftControl+Delete");
        Assert.Equal("", calc.IF_Einheiten_links.text);

        calc.IF_Einheiten_links.readOnly = true;
        Do("key LeftControl+V");
        // A read-only field stays empty after a paste.
        Assert.Equal("", calc.IF_Einheiten_links.text);
    }
}
