using UnityEngine;

public enum SimpleTimeFormat
{
    _00m_00s
}

/// <summary>
/// Shared GUI helpers: one skin for the HUD, sizes scaled from the reference resolution
/// (larguraReferencia x alturaReferencia) to the current screen, and time formatting.
/// </summary>
public static class Utils
{
    private const float larguraReferencia = 1280f;
    private const float alturaReferencia = 720f;
    public static GUISkin skinEspecial = new GUISkin();

    public static float W(float valor)
    {
        return valor * Screen.width / larguraReferencia;
    }

    public static float H(float valor)
    {
        return valor * Screen.height / alturaReferencia;
    }

    /// <summary>
    /// _00m_00s gives whole minutes and seconds, two digits each: 75.4 gives "01m 15s".
    /// </summary>
    public static string SecondsToString(float segundos, SimpleTimeFormat formato)
    {
        int total = (int)segundos;
        switch(formato)
        {
            case SimpleTimeFormat._00m_00s:
                return (total / 60).ToString("00") + "m " + (total % 60).ToString("00") + "s";
        }
        return string.Empty;
    }
}
