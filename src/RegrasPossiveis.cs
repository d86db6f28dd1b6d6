using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A set of board offsets a piece may reach. With ataque set, an offset counts only when it holds
/// a piece of the other colour.
/// </summary>
public class RegrasPossiveis
{
    public PecasTipo pecaTipo;
    public PecasTipoCor cor;
    public bool ataque = false;
    public List<Vector2> posicoesPossiveis;
}
