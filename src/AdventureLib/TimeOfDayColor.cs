/*
 * Describes sky color as a gradient that changes with the hour. TimeOfDayGradient keys
 * TimeOfDayColor values by hour, from dark night through morning, noon and evening. LerpTo lets
 * the gradient collection blend neighboring entries. Each value carries a light level and up to
 * two color gradients. GetGradientColor samples both at a height fraction and mixes them.
 */
using System.Collections.Generic;
using PixelEngine;

namespace AdventureLib;

public class ColorGradient : GradientCollection<PixColor>
{
    public ColorGradient()
    {
    }

    /// <summary>
    /// Holds the start color up to 0.5, then blends toward the end color, reached at 0.87.
    /// </summary>
    public ColorGradient(PixColor start, PixColor end)
    {
        Add(new KeyValuePair<float, PixColor>(0f, start));
        Add(new KeyValuePair<float, PixColor>(0.5f, start));
        Add(new KeyValuePair<float, PixColor>(0.87f, end));
    }
}

public class TimeOfDayColor : ILerpable<TimeOfDayColor>
{
    private static PixColor BlueColor = new PixColor(41, 147, 240);
    private static PixColor WhiteTint = PixColor.Lerp(BlueColor, PixColor.White, 0.5f);
    private static PixColor YellowTint = PixColor.Lerp(BlueColor, PixColor.Yellow, 0.75f);
    private static ColorGradient MorningGradient = new ColorGradient(BlueColor, YellowTint);
    private static ColorGradient NoonGradient = new ColorGradient(BlueColor, WhiteTint);
    private static ColorGradient EveningGradient = new ColorGradient(BlueColor, PixColor.Orange);

    /// <summary>
    /// Keys are hours: black at light level 0.3 from 0 to 5, morning at 6, noon from 12 to 16,
    /// evening at 18, and black again at 20.5.
    /// </summary>
    private static GradientCollection<TimeOfDayColor> TimeOfDayGradient = new GradientCollection<TimeOfDayColor>
    {
        new KeyValuePair<float, TimeOfDayColor>(0f, new TimeOfDayColor(PixColor.Black, 0.3f)),
        new KeyValuePair<float, TimeOfDayColor>(5f, new TimeOfDayColor(PixColor.Black, 0.3f)),
        new KeyValuePair<float, TimeOfDayColor>(6f, new TimeOfDayColor(MorningGradient)),
        new KeyValuePair<float, TimeOfDayColor>(12f, new TimeOfDayColor(NoonGradient)),
        new KeyValuePair<float, TimeOfDayColor>(16f, new TimeOfDayColor(NoonGradient)),
        new KeyValuePair<float, TimeOfDayColor>(18f, new TimeOfDayColor(EveningGradient)),
        new KeyValuePair<float, TimeOfDayColor>(20.5f, new TimeOfDayColor(PixColor.Black, 0.3f))
    };

    public ColorGradient Gradient { get; set; }
    /// <summary>
    /// Second gradient mixed with the first by GradientLerp; set only by LerpTo.
    /// </summary>
    public ColorGradient Gradient2 { get; set; }
    public float GradientLerp { get; set; }
    public float LightLevel { get; set; }

    public static TimeOfDayColor GetTimeOfDayColor(float time)
    {
        return TimeOfDayGradient.GetGradientValue(time);
    }

    public TimeOfDayColor()
    {
    }

    public TimeOfDayColor(PixColor color)
        : this(color, 1f)
    {
    }

    public TimeOfDayColor(ColorGradient gradient)
        : this(gradient, 1f)
    {
    }

    public TimeOfDayColor(ColorGradient gradient, float lightLevel)
    {
        Gradient = gradient;
        LightLevel = lightLevel;
    }

    public TimeOfDayColor(PixColor color, float lightLevel)
    {
        // A solid color is a special case gradient with a single value
        Gradient = new ColorGradient
        {
            new KeyValuePair<float, PixColor>(0f, color)
        };
        LightLevel = lightLevel;
    }

    /// <summary>
    /// Instead of mixing colors here, the blend keeps both gradients and the factor, and
    /// GetGradientColor mixes per row. Only the light level is interpolated directly; halfway from
    /// 0.3 to 1 gives 0.65.
    /// </summary>
    public TimeOfDayColor LerpTo(TimeOfDayColor end, float lerp)
    {
        return new TimeOfDayColor
        {
            Gradient = Gradient,
            Gradient2 = end.Gradient,
            GradientLerp = lerp,
            LightLevel = PixUtil.Lerp(LightLevel, end.LightLevel, lerp)
        };
    }

    public PixColor GetGradientColor(float percent)
    {
        if (Gradient2 != null)
        {
            // Both gradients are sampled at the same height before mixing, so each row blends
            // separately.
            return PixColor.Lerp(Gradient.GetGradientValue(percent), Gradient2.GetGradientValue(percent), GradientLerp);
        }

        return Gradient.GetGradientValue(percent);
    }
}
