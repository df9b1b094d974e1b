/*
 * XORs every character with one fixed key; XOR undoes itself, so Encrypt and Decrypt share one
 * routine and Decrypt(Encrypt(s)) returns s with the same length.
 */
using UnityEngine;
using System.Text;

public class Crypt {

    static int key = 'z';

    public static string Encrypt(string text) {
        return InOutConversor(text);
    }

    public static string Decrypt(string text) {
        return InOutConversor(text);
    }

    private static string InOutConversor(string text) {
        StringBuilder output = new StringBuilder(text.Length);
        char c;

        for (int i = 0; i < text.Length; i++) {
            c = text[i];
            c = (char)(c ^ key);
            output.Append(c);
        }

        return output.ToString();
    }
}
