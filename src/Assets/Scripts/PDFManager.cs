/*
 * Opens one of two PDFs from the PDF folder under Application.dataPath by index; 0 and 1 follow
 * the PDFType order, other values do nothing.
 */
using UnityEngine;

public class PDFManager : MonoBehaviour
{
    [HideInInspector]
    public static string PDFFolderPath()
    {
        return Application.dataPath + "/PDF";
    }
    public enum PDFType
    {
        Dreiecke,
        LineareFunktionen
    }

    public void showPDF(int pdfTypeInt)
    {
        if(pdfTypeInt == 0)
        {
            Application.OpenURL(PDFFolderPath() + "/DreieckPDF.pdf");
        }
        if (pdfTypeInt == 1)
        {
            Application.OpenURL(PDFFolderPath() + "/LineareFunktionen.pdf");
        }
    }
}
