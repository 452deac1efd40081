/*
 * Derives missing quantities of a circle, a linear function and a quadratic function from
 * whichever values are already known. Each calculate method runs a bounded loop of fill-in rules,
 * where one pass can supply inputs for a later rule in the same pass or the next. Kreis treats a
 * property equal to zero as unknown; the function classes instead check Result.hasValue. Punkt
 * pairs two Results and is used both as an input (two points of a line) and as an output (an
 * extreme point).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

internal class Kreis {
    public float r { get; set; }
    public float d { get; set; }
    public float u { get; set; }
    public float A { get; set; }
    public float balpha { get; set; }
    public float Aalpha { get; set; }
    public float alpha { get; set; }
    public float x { get; set; }

    /// <summary>
    /// Fills the zero-valued properties of this instance in place and returns this; the cir
    /// argument is not read. The loop stops once all eight are non-zero or after 51 passes. If
    /// alpha, balpha, Aalpha and x are all still zero, only r, d, u and A can be derived, and every
    /// pass repeats until the cap.
    /// </summary>
    public Kreis CalculateCircle(Kreis cir)
    {
        int count = 0;
        while (r == default || d == default || u == default || A == default || balpha == default
        || Aalpha == default || alpha == default || x == default)
        {

            if (count > 50)
            {
                break;
            }
            count++;

            try
            {


                // Each matching rule overwrites r, so when several inputs are present the later
                // rule wins, and the x/balpha rule takes the highest priority. Example: only u =
                // 10 gives r = 10 / (2π) ≈ 1.59.
                if (r == default)
                {
                    Debug.Log(u);
                    if (u != default)
                    {
                        r = u / (2 * Mathf.PI);
                    }
                    if (d != default)
                    {
                        r = d / 2;
                    }
                    if (balpha != default && alpha != default)
                    {
                        r = (180 * balpha / (alpha * Mathf.PI));
                    }
                    if (A != default)
                    {
                        r = Mathf.Sqrt(A / Mathf.PI);
                    }
                    if (Aalpha != default && alpha != default)
                    {
                        r = Mathf.Sqrt(360 * Aalpha / (alpha * Mathf.PI));
                    }
                    if (Aalpha != default && balpha != default)
                    {
                        r = 2 * Aalpha / balpha;
                    }
                    if (x != default && balpha != default)
                    {
                        r = balpha / x;
                    }
                    Debug.Log(r);
                }
                if (d == default && r != default)
                {

                    d = 2 * r;
                }
                if (u == default && r != default)
                {
                    u = 2 * Mathf.PI * r;
                }
                if (u == default && d != default)
                {
                    u = Mathf.PI * r;
                }
                if (A == default && r != default)
                {
                    A = Mathf.PI * r * r;
                }
                // Example: r = 2 and alpha = 90 give balpha = 2·π·90/180 ≈ 3.14. In the same pass,
                // Aalpha then becomes balpha·r/2 ≈ 3.14 and x becomes balpha/r ≈ 1.57.
                if (balpha == default && r != default && alpha != default)
                {
                    balpha = (r * (Mathf.PI * alpha)) / 180;
                }
                if (balpha == default && r != default && x != default)
                {
                    balpha = x * r;
                }
                if (alpha == default && Aalpha == default && balpha == default)
                {
                    balpha = default;
                }
                // This rule runs before the r/alpha rule below, so a known balpha decides Aalpha
                // whenever both routes are possible.
                if (Aalpha == default && balpha != default && r != default)
                {
                    Aalpha = balpha * r / 2;
                }
                if (Aalpha == default && r != default && alpha != default)
                {
                    Aalpha = Mathf.PI * r * r * (alpha / 360);
                }
                if (alpha == default && Aalpha == default && balpha == default)
                {
                    Aalpha = default;
                }
                if (alpha == default && balpha != default && r != default)
                {
                    alpha = 180 * balpha / (r * Mathf.PI);
                }
                if (alpha == default && Aalpha != default && r != default)
                {
                    alpha = 360 * Aalpha / (Mathf.PI * r * r);
                }
                if (alpha == default && Aalpha == default && balpha == default)
                {
                    alpha = default;
                }
                if (x == default && balpha != default && r != default)
                {
                    x = balpha / r;
                }
                if (x == default && balpha == default && r == default)
                {
                    x = default;
                }
            }
            catch (Exception ex)
            {
                // The error is shown and logged, but the loop goes on, so a failing rule can
                // report again on each later pass.
                ExceptionData data = new ExceptionData { exceptionMessage = ex.Message, exceptionStackTrace = ex.StackTrace, infoTitle = "Error while calculating Circle" };
                ExceptionHandler.ShowErrorScreen(data);
                ExceptionHandler.ThrowLogError(data);
            }
        }
        return this;
    }
}

internal class LineareFunktion {
    public Graph graph;
    public Result m { get; set; }
    public Result n { get; set; }
    public Result xo { get; set; }
    public Punkt punkt1 { get; set; }
    public Punkt punkt2 { get; set; }
    public Monotonie monotonie { get; set; }

    public LineareFunktion() {
    }

    /// <summary>
    /// The constructor derives the missing values at once, so m, n, xo and both points must be
    /// non-null here.
    /// </summary>
    public LineareFunktion(Result m, Result n, Result xo, Punkt p1, Punkt p2) {
        this.m = m;
        this.n = n;
        this.xo = xo;
        punkt1 = p1;
        punkt2 = p2;
        CalculateLineareFunktion();
    }

    public LineareFunktion CalculateLineareFunktion()
    {
        int count = 0;
        // At most two passes run, because one pass can produce m and n from the points and only
        // the next pass turns them into xo.
        while (!m.hasValue || !n.hasValue || !xo.hasValue)
        {
            count++;
            if (count > 2)
            {
                break;
            }
            // Recomputes xo as the zero of m·x + n whenever m and n are both known, even if xo was
            // already set.
            if (n.hasValue && m.hasValue)
            {
                xo = new Result(-n.d / m.d, true);
            }
            if (m.hasValue && xo.hasValue && !n.hasValue)
            {
                n = new Result(-m.d * xo.d, true);
            }
            if (xo.hasValue && n.hasValue && !m.hasValue)
            {
                m = new Result(-n.d / xo.d, true);
            }
            if (punkt1.hasValue() && punkt2.hasValue() && !m.hasValue && !n.hasValue)
            {
                Result deltaX = new Result(punkt1.X.d - punkt2.X.d, true);
                Result deltaY = new Result(punkt1.Y.d - punkt2.Y.d, true);
                m = new Result(deltaY.d / deltaX.d, true);
                n = new Result(punkt1.Y.d - m.d * punkt1.X.d, true);
            }
        }
        // A slope of zero or below is stored as fallend.
        if (m.d > 0)
        {
            monotonie = Monotonie.steigend;
        }
        else
        {
            monotonie = Monotonie.fallend;
        }
        return this;
    }

    /// <summary>
    /// When x is true, wert is an x value and the method returns m·wert + n. Otherwise wert is a y
    /// value and it returns (wert − n)/m. A wert without a value yields a Result with no value.
    /// </summary>
    public Result CalculateKoordinate(Result wert, bool x)
    {
        if (x && wert.hasValue)
        {
            return new Result(m.d * wert.d + n.d, true);
        }
        if (!x && wert.hasValue)
        {
            return new Result((wert.d - n.d) / m.d, true);
        }
        return new Result(0, false);
    }

    public enum Monotonie {
        steigend = 0,
        fallend = 1,
    }
}

internal class QuadratischeFunktion {
    public Result a { get; set; }
    public Result b { get; set; }
    public Result c { get; set; }
    public Result d { get; set; }
    public Result e { get; set; }
    public Result xo1 { get; set; }
    public Result xo2 { get; set; }
    public Punkt Punkt1 { get; set; }
    public Punkt Punkt2 { get; set; }
    public Punkt Punkt3 { get; set; }
    public Dictionary<Extrema, Punkt> Extrempunkt { get; set; }

    public QuadratischeFunktion() {
    }

    /// <summary>
    /// The method links the coefficients a, b, c to d and e through the shown relations, using at
    /// most two passes. Extrempunkt is recreated on every call, including the recursive one below.
    /// </summary>
    public QuadratischeFunktion CalculateQuadratischeFunktion()
    {
        int count = 0;
        Extrempunkt = new Dictionary<Extrema, Punkt>();
        while (!a.hasValue || !b.hasValue || !c.hasValue || !d.hasValue || !e.hasValue)
        {
            count++;
            if (count > 2)
            {
                break;
            }
            if (a.hasValue && d.hasValue && !b.hasValue)
            {
                b = new Result(-2d * a.d * d.d, true);
            }
            if (a.hasValue && d.hasValue && e.hasValue && !c.hasValue)
            {
                c = new Result(a.d * Calculator.Sq(d.f).d + e.d, true);
            }
            // Example: a = 1 and b = −4 give d = 4 / 2 = 2.
            if (a.hasValue && b.hasValue && !d.hasValue)
            {
                d = new Result(-b.d / (2d * a.d), true);
            }
            if (a.hasValue && d.hasValue && !e.hasValue)
            {
                e = new Result(c.d - a.d * Calculator.Sq(d.f).d, true);
            }
            // Zeros are set only when e and a have opposite signs, or e is zero, so −e/a is never
            // negative. The two zeros are d plus and minus Calculator.Sqrt of −e/a.
            if (e.hasValue && e.d <= 0 && a.hasValue && a.d > 0 && d.hasValue)
            {
                xo1 = new Result(Calculator.Sqrt(-e.f / a.f).d + d.d, true);
                xo2 = new Result(-Calculator.Sqrt(-e.f / a.f).d + d.d, true);
            }
            if (e.hasValue && e.d >= 0 && a.hasValue && a.d < 0 && d.hasValue)
            {
                xo1 = new Result(Calculator.Sqrt(-e.f / a.f).d + d.d, true);
                xo2 = new Result(-Calculator.Sqrt(-e.f / a.f).d + d.d, true);
            }
            // A positive a stores (d, e) as Tiefpunkt, and a negative a stores it as Hochpunkt.
            // Because neither condition checks a.hasValue, both branches depend on whatever a.d
            // holds.
            if (e.hasValue && d.hasValue && a.d > 0)
            {
                Extrempunkt[Extrema.Tiefpunkt] = new Punkt(d, e);
            }
            if (e.hasValue && d.hasValue && a.d < 0)
            {
                Extrempunkt[Extrema.Hochpunkt] = new Punkt(d, e);
            }
        }
        // A missing or zero a is replaced by 1, and the whole calculation runs again with it.
        if (!a.hasValue || a.d == 0)
        {
            a = new Result(1, true);
            CalculateQuadratischeFunktion();
        }
        return this;
    }

    /// <summary>
    /// When x is true, the result is the y value in the first item, and the second item has no
    /// value. When x is false, the two x values for that y are returned, each passed through
    /// Calculator.Round with 3.
    /// </summary>
    public (Result, Result) CalculateKoordinate(Result wert, bool x)
    {
        if (x && wert.hasValue)
        {
            return (new Result(a.d * Calculator.Sq(wert.f).d + b.d * wert.d + c.d, true), new Result(0, false));
        }
        if (!x && wert.hasValue)
        {
            Result vertexX = new Result(-b.d / (2d * a.d), true);
            Result radicand = new Result(Calculator.Sq(b.f / (2f * a.f)).d + (wert.d / a.d - c.d / a.d), true);
            Result root = Calculator.Sqrt(radicand.f);
            return (Calculator.Round(vertexX.f - root.f, 3), Calculator.Round(vertexX.f + root.f, 3));
        }
        return (new Result(0, false), new Result(0, false));
    }

    public enum Extrema {
        Hochpunkt = 0,
        Tiefpunkt = 1,
    }
}

internal class Punkt {
    public Result X { get; set; }
    public Result Y { get; set; }

    public Punkt(Result X, Result Y) {
        this.X = X;
        this.Y = Y;
    }

    /// <summary>
    /// Returns true only when both coordinates hold values.
    /// </summary>
    public bool hasValue() {
        if (X.hasValue && Y.hasValue) {
            return true;
        }
        return false;
    }
}

internal class Graph {
}
