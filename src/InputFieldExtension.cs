/*
 * Input field character validator that drops newlines by returning the null character and passes
 * other characters through.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public static class InputFieldExtension
{
    public static char ValidateNoNewLine(string text, int charIndex, char addedChar)
    {
        if ('\n'.Equals(addedChar))
        {
            return '\0';
        }

        return addedChar;
    }
}
