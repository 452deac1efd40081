/*
 * Evaluates a typed math term. Calculate rewrites the string (constants, the previous answer,
 * decimal commas, implicit multiplication) and hands it to an NCalc Expression, whose
 * EvaluateFunction handler routes named functions to the static helpers below. Every helper
 * returns a Result, which holds the same value as int, float, double, decimal, string and object,
 * so callers take the form they need. Static state is shared across calls: Ans supplies the text
 * for "ans", and modeRadian, set through SetMode, picks radians or degrees for trig functions. A
 * failed evaluation sets CalculationManager.errorInIF and yields a zero Result.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using NCalc;

public class Result {

    /// <summary>
    /// Each numeric form is parsed from result.ToString() on its own, and any form that fails to
    /// parse is 0: for a text of 2.5, the int form fails and is 0.
    /// </summary>
    public Result(object result, bool hasValue = true) {

        if (!int.TryParse(result.ToString(), out int i))
            this.i = 0;
        else
            this.i = i;

        if (!float.TryParse(result.ToString(), out float f))
            this.f = 0;
        else
            this.f = f;

        if (!double.TryParse(result.ToString(), out double d))
            this.d = 0;
        else
            this.d = d;

        if (!decimal.TryParse(result.ToString(), out decimal dec))
            this.dec = 0;
        else
            this.dec = dec;

        s = result.ToString();
        o = result;
        this.hasValue = hasValue;
    }

    public int i {
        get; set;
    }
    public float f {
        get; set;
    }
    public double d {
        get; set;
    }
    public decimal dec {
        get; set;
    }
    public string s {
        get; set;
    }
    public object o {
        get; set;
    }
    public bool hasValue {
        get; set;
    }
}

public class Calculator {

    /// <summary>
    /// Calculate pastes Ans.s in place of every "ans"; it starts as a Result of 0.
    /// </summary>
    public static Result Ans = new Result(0);
    public static Result zwischenablage = new Result(0);
    public static bool modeRadian;
    static System.Random random = new System.Random();

    public static Result Calculate(string term) {

        if (term == null)
            return new Result(0);
//Replacements:
        term = term.ToLower()
            .Replace("pi", Mathf.PI.ToString());
        term = Regex.Replace(term, "(?<![a-z])e(?![a-z])", Math.E.ToString()) //nur e, das nicht in einem Funktionsnamen steht
            .Replace("ans", Ans.s)
            .Replace("π", Mathf.PI.ToString())
            .Replace(")(", ")*(");

        // Commas become points so decimal commas parse, and only after that do semicolons become
        // commas, which makes ; the argument separator: round(2,345;1) turns into round(2.345,1).
        term = ToPoint(term);
        term = term.Replace(";", ",");

        // Padding gives a leading or trailing operator an operand on each side, e.g. -5 becomes
        // 0+-5+0.
        term = term.Insert(0, "0+") + "+0";

        // Implicit multiplication: a digit directly before ( gets * after it, and a digit directly
        // after ) gets * before it. So 2(3+1) becomes 2*(3+1) and (2)3 becomes (2)*3; the loop
        // reads the string as it grows.
        for (int i = 0; i < term.Length; i++)
            if (char.IsDigit(term[i])) {
                if (i + 1 < term.Length && term[i + 1] == '(')
                    term = term.Insert(i + 1, "*");

                if (i > 0 && term[i - 1] == ')')
                    term = term.Insert(i, "*");
            }

//Calculating:
        try {
            var expression = new Expression(term);
            // NCalc calls this handler for function calls in the term. Contains compares whole
            // names, so sin and asin are separate cases, and each match writes the helper's string
            // form into args.Result.
            expression.EvaluateFunction += delegate (string name, FunctionArgs args) {
                if (Contains(name, "sin"))
                    args.Result = Sin(new Result(args.Parameters[0].Evaluate()).f, modeRadian).s;
                if (Contains(name, "asin"))
                    args.Result = Asin(new Result(args.Parameters[0].Evaluate()).f, modeRadian).s;
                if (Contains(name, "cos"))
                    args.Result = Cos(new Result(args.Parameters[0].Evaluate()).f, modeRadian).s;
                if (Contains(name, "acos"))
                    args.Result = Acos(new Result(args.Parameters[0].Evaluate()).f, modeRadian).s;
                if (Contains(name, "tan"))
                    args.Result = Tan(new Result(args.Parameters[0].Evaluate()).f, modeRadian).s;
                if (Contains(name, "atan"))
                    args.Result = Atan(new Result(args.Parameters[0].Evaluate()).f, modeRadian).s;
                // With one argument this is a square root; with two, root(8;3) computes 8 to the
                // power 1/3, giving 2.
                if (Contains(name, "sqrt", "rt", "wurzel", "squareroot", "root", "√")) {
                    if (args.Parameters.Length == 1)
                        args.Result = Sqrt(new Result(args.Parameters[0].Evaluate()).f).s;
                    else
                        args.Result = Pow(new Result(args.Parameters[0].Evaluate()).f, ((1f / new Result(args.Parameters[1].Evaluate()).f))).s;
                }
                if (Contains(name, "sq", "square", "quad", "quadtrat", "^"))
                    args.Result = Sq(new Result(args.Parameters[0].Evaluate()).f).s;
                if (Contains(name, "pow"))
                    args.Result = Pow(new Result(args.Parameters[0].Evaluate()).f, new Result(args.Parameters[1].Evaluate()).f).s;
                // The base comes first: log(2;8) returns 3.
                if (Contains(name, "log"))
                    args.Result = Log(new Result(args.Parameters[0].Evaluate()).f, new Result(args.Parameters[1].Evaluate()).f).s;
                if (Contains(name, "round", "≈"))
                    args.Result = Round(new Result(args.Parameters[0].Evaluate()).f, new Result(args.Parameters[1].Evaluate()).i).s;
                if (Contains(name, "abs", "absolute"))
                    args.Result = Abs(new Result(args.Parameters[0].Evaluate()).f).s;
                // The first argument is the minimum and the second the maximum; System.Random.Next
                // excludes the maximum, so rand(1;6) yields 1 to 5.
                if (Contains(name, "rand", "random", "rnd", "rndm", "zufall"))
                    args.Result = Random(new Result(args.Parameters[1].Evaluate()).i, new Result(args.Parameters[0].Evaluate()).i).s;
                if (Contains(name, "fac", "factorial"))
                    args.Result = Factorial(new Result(args.Parameters[0].Evaluate()).i).s;
                if (Contains(name, "ncr", "comb", "combination"))
                    args.Result = Combination(new Result(args.Parameters[0].Evaluate()).i, new Result(args.Parameters[1].Evaluate()).i).s;
                if (Contains(name, "npr", "perm", "permutation"))
                    args.Result = Permutation(new Result(args.Parameters[0].Evaluate()).i, new Result(args.Parameters[1].Evaluate()).i).s;
                Debug.Log("Result: " + args.Result);
            };
            return new Result(expression.Evaluate());
        } catch {
            CalculationManager.errorInIF = true;
            return new Result(0);
        }
    }

    /// <summary>
    /// True when a equals one of the given names exactly; no substring matching is done.
    /// </summary>
    public static bool Contains(string a, params string[] b) {
        return Array.Exists(b, x => x == a);
    }

    /// <summary>
    /// Deletes every occurrence of each given string, one string after another.
    /// </summary>
    static string Remove(string origin, params string[] strings) {
        foreach (string s in strings)
            origin = origin.Replace(s, string.Empty);
        return origin;
    }
    public static string ToPoint(string term) {
        return term.Replace(",", ".");
    }

    /// <summary>
    /// Stores the mode for later Calculate calls and returns the value stored.
    /// </summary>
    public static bool SetMode(bool radian) {
        return modeRadian = radian;
    }
//Calculatingmethods:
    public static Result Sin(float angle, bool radian = false) {
        // In degree mode the angle is scaled by π/180 first: Sin(30) computes sin(0.5236) = 0.5.
        if (radian)
            return new Result(Math.Sin(angle));
        else
            return new Result(Math.Sin(angle * (Math.PI / 180)));
    }
    public static Result Asin(float angle, bool radian = false) {
        // Inverse functions convert their radian result to degrees when not in radian mode:
        // Asin(0.5) gives 30.
        if (radian)
            return new Result(Math.Asin(angle));
        else
            return new Result(Math.Asin(angle) * (180 / Math.PI));
    }
    public static Result Cos(float angle, bool radian = false) {
        if (radian)
            return new Result(Math.Cos(angle));
        else
            return new Result(Math.Cos(angle * (Math.PI / 180)));
    }
    public static Result Acos(float angle, bool radian = false) {
        if (radian)
            return new Result(Math.Acos(angle));
        else
            return new Result(Math.Acos(angle) * (180 / Math.PI));
    }
    public static Result Tan(float angle, bool radian = false) {
        if (radian)
            return new Result(Math.Tan(angle));
        else
            return new Result(Math.Tan(angle * (Math.PI / 180)));
    }
    public static Result Atan(float angle, bool radian = false) {
        if (radian)
            return new Result(Math.Atan(angle));
        else
            return new Result(Math.Atan(angle) * (180 / Math.PI));
    }
    public static Result Sqrt(float value) {
        return new Result(Math.Sqrt(value));
    }
    public static Result Pow(float value, float exponent) {
        return new Result(Math.Pow(value, exponent));
    }
    public static Result Sq(float value) {
        return new Result(value * value);
    }
    public static Result Log(float basis, float value) {
        // Math.Log(value, basis) takes the logarithm of value to base basis, so Log(2, 8) is 3.
        return new Result(Math.Log(value, basis));
    }
    public static Result Round(float value, int decimals) {
        return new Result(Math.Round(new Result(value).f, decimals));
    }
    public static Result Abs(float value) {
        return new Result(Math.Abs(value));
    }
    public static Result Random(int max, int min = 0, bool ints = true) {
        // Next(min, max) returns min up to max-1. With ints false the result is a double in [0, 1)
        // passed as text, and min and max are ignored.
        if (ints)
            return new Result(random.Next(min, max));
        else
            return new Result(random.NextDouble().ToString());
    }
    public static Result Factorial(int value) {
        // The product is built in a double, so 0 and negative inputs give 1: Factorial(5) is 120.
        double finalValue = 1;
        for (int i = 1; i <= value; i++)
            finalValue *= i;

        return new Result(finalValue);
    }
    public static Result Combination(int n, int r) {
        // n!/(r!(n-r)!): Combination(5, 2) = 120/(2·6) = 10.
        return new Result(Factorial(n).d / (Factorial(r).d * Factorial(n - r).d));
    }
    public static Result Permutation(int n, int r) {
        // n!/(n-r)!: Permutation(5, 2) = 120/6 = 20.
        return new Result(Factorial(n).d / Factorial(n - r).d);
    }
}
