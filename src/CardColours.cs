/*
 * Maps each card colour to a Unity light colour and decides what a group of two or three cards
 * mixes into. Initialise fills the colour groups and the lookup table, and must run before Get,
 * AddColours or RandomPrimary, which read them. Mixing two cards follows additive light, so two
 * different primaries give a secondary. Three cards give back their shared colour if all match, or
 * White if they are three distinct primaries or three distinct secondaries; anything else gives
 * Invalid.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public static class CardColours
{
    static Dictionary<CardColour, Color> Colours;

    public static CardColour[] PrimaryColours { get; private set; }
    public static CardColour[] SecondaryColours { get; private set; }
    public static CardColour[] UnmixableColours { get; private set; }

    public static void Initialise()
    {
        PrimaryColours = new[] { CardColour.Red, CardColour.Blue, CardColour.Green };
        SecondaryColours = new[] { CardColour.Yellow, CardColour.Magenta, CardColour.Cyan };
        // Invalid counts as unmixable so that AddColours' default third argument selects two-card
        // mixing; passing White as the third card does the same.
        UnmixableColours = new[] { CardColour.White, CardColour.Invalid };
         
        Colours = new Dictionary<CardColour, Color>();
        Colours[CardColour.Red]     = Color.red;
        Colours[CardColour.Blue]    = Color.blue;
        Colours[CardColour.Green]   = Color.green;
        Colours[CardColour.Magenta] = Color.magenta;
        Colours[CardColour.Cyan]    = Color.cyan;
        Colours[CardColour.Yellow]  = Color.yellow;
        Colours[CardColour.White]   = Color.white;
        Colours[CardColour.Invalid] = Color.black;
    }

    public static Color Get(CardColour c)
    {
        // The dictionary indexer throws for any colour not added in Initialise.
        return Colours[c];
    }

    public static CardColour AddColours(CardColour c1, CardColour c2, CardColour c3 = CardColour.Invalid)
    {
        //If either of the first two colours is unmixable, return invalid
        if(UnmixableColours.Contains(c1) || UnmixableColours.Contains(c2))
            return CardColour.Invalid;
        //Otherwise,
        //If only two given, mix primary colours (RGB)
        if(UnmixableColours.Contains(c3))
        {
            // Only two different primaries pass; the same primary twice or any secondary falls
            // through to Invalid. For example, Red with Green gives Yellow, but Green with Green
            // gives Invalid.
            if(PrimaryColours.Contains(c1) && PrimaryColours.Contains(c2) && c1 != c2)
                switch(c1)
                {
                    case CardColour.Red:
                        return c2 == CardColour.Blue ? CardColour.Magenta : CardColour.Yellow;
                    case CardColour.Green:
                        return c2 == CardColour.Blue ? CardColour.Cyan : CardColour.Yellow;
                    case CardColour.Blue:
                        return c2 == CardColour.Red ? CardColour.Magenta : CardColour.Cyan;
                    default:
                        Debug.LogError("Bad colour(s) given in AddColours: " + c1.ToString() + ", " + c2.ToString());
                        return CardColour.Invalid;
                }
            return CardColour.Invalid;
        }
        //Otherwise, check for all good colours, return white
        //If all colours are the same
        if(c1 == c2 && c2 == c3)
            return c1;
        //If none are the same
        if(c1 != c2 && c2 != c3  && c1 != c3)
        {
            //If primary, return white
            if(PrimaryColours.Contains(c1) && PrimaryColours.Contains(c2) && PrimaryColours.Contains(c3))
                return CardColour.White;
            //If secondary, return white
            if(SecondaryColours.Contains(c1) && SecondaryColours.Contains(c2) && SecondaryColours.Contains(c3))
                return CardColour.White;
        }

        // Reached by mixed groups such as two Reds and a Blue, or Red, Green and Cyan.
        return CardColour.Invalid;
    }

    public static CardColour RandomPrimary()
    {
        // Unity's integer Random.Range excludes the upper bound, so the index runs from 0 to 2.
        return PrimaryColours[UnityEngine.Random.Range(0, PrimaryColours.Length)];
    }
}
