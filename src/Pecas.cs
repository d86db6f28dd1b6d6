using UnityEngine;

/// <summary>
/// One inspector entry of GameManager.pecasPossiveis: a piece type and the prefab used for each
/// colour.
/// </summary>
[System.Serializable]
public class Pecas
{
    public PecasTipo tipo;
    public GameObject prefabBrancas;
    public GameObject prefabPretas;
}

// vazio marks an empty square in the board model.
public enum PecasTipo
{
    vazio,
    peao,
    torre,
    cavalo,
    bispo,
    rainha,
    rei
}

// inexistente is the colour of an empty square.
public enum PecasTipoCor
{
    brancas,
    pretas,
    inexistente
}
