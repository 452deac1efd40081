/*
 * Solves a right triangle from whatever values are known, treating 0 as unknown.
 * CalculateRectangulareTriangle relabels the input so that internally a is the hypotenuse and
 * alpha the right angle. It then repeats a pass of formulas (Pythagoras, sine, cosine and tangent
 * in degrees, area, perimeter, the altitude h and the hypotenuse segments q and p), each filling
 * one zero value from known ones, until nothing is zero or the pass limit is reached. Values found
 * early in a pass feed later formulas in the same pass. The result is a new Dreieck relabelled
 * back to the caller's side names.
 */
using System;
using UnityEngine;
class Dreieck {
    public float alpha { get; set; }
    public float beta { get; set; }
    public float gamma { get; set; }
    public float a { get; set; }
    public float b { get; set; }
    public float c { get; set; }
    public float q { get; set; }
    public float p { get; set; }
    public float h { get; set; }
    public float A { get; set; }
    public float u { get; set; }
    /// <summary>
    /// Names which side is the hypotenuse; the right angle is the angle opposite it.
    /// </summary>
    public HypotenusenSeite Hypotenuse { get; set; }

    public enum HypotenusenSeite { a, b, c }


    /// <summary>
    /// Fields of tri that are 0 are solved for; nonzero fields are taken as given and never
    /// overwritten, except alpha, which every pass sets to 90.
    /// </summary>
    public Dreieck CalculateRectangulareTriangle(Dreieck tri) {
        float a = 0;
        float q = tri.q;
        float p = tri.p;
        float c = 0;
        float b = 0;
        float h = tri.h;
        float A = tri.A;
        float u = tri.u;

        float beta = 0;
        float gamma = 0;
        float alpha = 90;

        HypotenusenSeite hypotenusenSeite = tri.Hypotenuse;

        // Rotates the names so the hypotenuse is always in a. With Hypotenuse b, tri.b goes to a,
        // tri.a to c and tri.c to b, and the angles rotate the same way; q, p, h, A and u are not
        // rotated.
        switch (hypotenusenSeite) {
            case HypotenusenSeite.a:
                a = tri.a;
                c = tri.c;
                b = tri.b;
                beta = tri.beta;
                gamma = tri.gamma;
                alpha = tri.alpha;
                break;
            case HypotenusenSeite.b: 
                a = tri.b;
                c = tri.a;
                b = tri.c;
                beta = tri.gamma;
                gamma = tri.alpha;
                alpha = tri.beta;
                break;
            case HypotenusenSeite.c: 
                a = tri.c;
                c = tri.b;
                b = tri.a;
                beta = tri.alpha;
                gamma = tri.beta;
                alpha = tri.gamma;
                break;
        }

        // i is checked before it is incremented, so at most 51 passes run even when the inputs
        // never let every value be found.
        int i = 0;

        // With legs b=4 and c=3 and all else 0, one pass gives a=5, A=6, u=12, h=2.4, q=1.8,
        // p=3.2, beta≈53.13 and gamma≈36.87, so the loop ends after that pass.
        while (a == 0 || q == 0 || p == 0 || c == 0 || b == 0 || h == 0 || A == 0 || u == 0 || beta == 0 || gamma == 0 || alpha == 0) {
            if (i > 50)
                break;
            i++;
            // A pass that throws is reported through ExceptionHandler, and the loop goes on with
            // the next pass.
            try {

                //Hypoteneuse:

                if (a == 0 && c != 0 && b != 0)
                    a = Mathf.Sqrt(c * c + b * b);

                // Angles go to Calculator in degrees, since its radian flag defaults to false.
                // beta is opposite b, so b = a·sin(beta) and a = b/sin(beta).
                if (a == 0 && b != 0 && beta != 0)
                    a = b / Calculator.Sin(beta).f;

                if (a == 0 && c != 0 && beta != 0)
                    a = c / Calculator.Cos(beta).f;

                if (a == 0 && c != 0 && gamma != 0)
                    a = c / Calculator.Sin(gamma).f;

                if (a == 0 && b != 0 && gamma != 0)
                    a = b / Calculator.Cos(gamma).f;

                // h is the altitude onto the hypotenuse, so A = a·h/2.
                if (a == 0 && A != 0 && h != 0)
                    a = (2 * A) / h;

                if (a == 0 && u != 0 && c != 0 && b != 0)
                    a = u - c - b;

                // Leg theorem: c² = a·q and b² = a·p, so q belongs to leg c and p to leg b.
                if (a == 0 && q != 0 && c != 0)
                    a = (c * c) / q;

                if (a == 0 && p != 0 && b != 0)
                    a = (b * b) / p;

                //c

                if (c == 0 && a != 0 && b != 0)
                    c = Mathf.Sqrt(a * a - b * b);

                if (c == 0 && A != 0 && b != 0)
                    c = (2 * A) / b;

                // Leg c, q and h form a smaller right triangle with c as its hypotenuse, so c² =
                // q² + h².
                if (c == 0 && q != 0 && h != 0)
                    c = Mathf.Sqrt(q * q + h * h);

                if (c == 0 && a != 0 && beta != 0)
                    c = Calculator.Cos(beta).f * a;

                if (c == 0 && b != 0 && beta != 0)
                    c = b / Calculator.Tan(beta).f;

                if (c == 0 && a != 0 && gamma != 0)
                    c = Calculator.Sin(gamma).f * a;

                if (c == 0 && b != 0 && gamma != 0)
                    c = Calculator.Tan(gamma).f * b;

                if (c == 0 && u != 0 && a != 0 && b != 0)
                    c = u - a - b;

                if (c == 0 && a != 0 && q != 0)
                    c = Mathf.Sqrt(a * q);

                //b

                if (b == 0 && a != 0 && c != 0)
                    b = Mathf.Sqrt(a * a - c * c);

                if (b == 0 && A != 0 && c != 0)
                    b = (2 * A) / c;

                if (b == 0 && p != 0 && h != 0)
                    b = Mathf.Sqrt(p * p + h * h);

                if (b == 0 && a != 0 && gamma != 0)
                    b = Calculator.Cos(gamma).f * a;

                if (b == 0 && c != 0 && gamma != 0)
                    b = c / Calculator.Tan(gamma).f;

                if (b == 0 && a != 0 && beta != 0)
                    b = Calculator.Sin(beta).f * a;

                if (b == 0 && c != 0 && beta != 0)
                    b = Calculator.Tan(beta).f * c;

                if (b == 0 && u != 0 && a != 0 && c != 0)
                    b = u - a - c;

                if (b == 0 && a != 0 && p != 0)
                    b = Mathf.Sqrt(a * p);

                //Area

                if (A == 0 && a != 0 && h != 0)
                    A = a * h / 2;

                // The legs b and c meet at the right angle, so half their product is also the
                // area.
                if (A == 0 && c != 0 && b != 0)
                    A = c * b / 2;

                //Umfang

                if (u == 0 && c != 0 && b != 0 && a != 0)
                    u = a + c + b;

                //h

                if (h == 0 && a != 0 && A != 0)
                    h = 2 * A / a;

                // The altitude splits the triangle in two right triangles: b² = p² + h² here and
                // c² = q² + h² below.
                if (h == 0 && b != 0 && p != 0)
                    h = Mathf.Sqrt(b * b - p * p);

                if (h == 0 && c != 0 && q != 0)
                    h = Mathf.Sqrt(c * c - q * q);

                // Altitude theorem: h² = q·p.
                if (h == 0 && q != 0 && p != 0)
                    h = Mathf.Sqrt(q * p);


                //q

                if (q == 0 && c != 0 && h != 0)
                    q = Mathf.Sqrt(c * c - h * h);

                // q and p together make up the hypotenuse, so each is a minus the other.
                if (q == 0 && a != 0 && p != 0)
                    q = a - p;

                if (q == 0 && h != 0 && p != 0)
                    q = h * h / p;

                if (q == 0 && c != 0 && a != 0)
                    q = c * c / a;

                //p

                if (p == 0 && b != 0 && h != 0)
                    p = Mathf.Sqrt(b * b - h * h);

                if (p == 0 && a != 0 && q != 0)
                    p = a - q;

                if (p == 0 && h != 0 && q != 0)
                    p = h * h / q;

                if (p == 0 && b != 0 && a != 0)
                    p = b * b / a;

                //Angels

                if (beta == 0 && gamma != 0)
                    beta = 90 - gamma;

                // beta and gamma sum to 90, and from the sides sin(beta) = b/a, cos(beta) = c/a
                // and tan(beta) = b/c; Calculator returns these angles in degrees.
                if (beta == 0 && b != 0 && a != 0)
                    beta = Calculator.Asin(b / a).f;

                if (beta == 0 && c != 0 && a != 0)
                    beta = Calculator.Acos(c / a).f;

                if (beta == 0 && b != 0 && c != 0)
                    beta = Calculator.Atan(b / c).f;

                if (gamma == 0 && beta != 0)
                    gamma = 90 - beta;

                if (gamma == 0 && c != 0 && a != 0)
                    gamma = Calculator.Asin(c / a).f;

                if (gamma == 0 && b != 0 && a != 0)
                    gamma = Calculator.Acos(b / a).f;

                if (gamma == 0 && c != 0 && b != 0)
                    gamma = Calculator.Atan(c / b).f;

                // Resetting on every pass replaces any other input value for the right angle with
                // 90.
                if (alpha != 90)
                    alpha = 90;


            }
            catch (Exception e) {
                ExceptionData exceptionData = new ExceptionData {
                    exceptionMessage = e.Message,
                    exceptionStackTrace = e.StackTrace,
                    infoTitle = "Error while calculating Triangle"
                };
                ExceptionHandler.ShowErrorScreen(exceptionData);
                ExceptionHandler.ThrowLogError(exceptionData);
            }

        }

        float na = 0;
        float nb = 0;
        float nc = 0;
        float nalpha = 0;
        float nbeta = 0;
        float ngamma = 0;

        // Reverses the rotation from the start: with Hypotenuse c, internal a goes back to c,
        // internal c to b and internal b to a.
        switch (hypotenusenSeite) {
            case HypotenusenSeite.c:
                na = b;
                nb = c;
                nc = a;
                nalpha = beta;
                nbeta = gamma;
                ngamma = alpha;
                break;
            case HypotenusenSeite.b:
                na = c;
                nb = a;
                nc = b;
                nalpha = gamma;
                nbeta = alpha;
                ngamma = beta;
                break;
            case HypotenusenSeite.a:
                na = a;
                nb = b;
                nc = c;
                nalpha = alpha;
                nbeta = beta;
                ngamma = gamma;
                break;
        }


        // q, p, h, A and u need no relabelling since they were never rotated; the input object tri
        // is left unchanged.
        return new Dreieck { a = na, b = nb, c = nc, alpha = nalpha, beta = nbeta, gamma = ngamma, q = q, p = p, A = A, u = u, h = h, Hypotenuse = hypotenusenSeite };
    }
}
