/*
 * Plain data holder pairing a Token with an index and a character, all set by the constructor.
 */
using System;

public class TokenResponse
{

    public Token Token;
    public int Index;
    public char Character;

    public TokenResponse(Token token, int index, char character)
    {
        this.Token = token;
        this.Index = index;
        this.Character = character;
    }
}
