/*
 * One-shot countdown: Iniciar sets the time only when not already armed, so callers can call it
 * every frame. Update subtracts scaled frame time, and the signal stays true once zero is reached
 * until Reiniciar clears it.
 */
using UnityEngine;

public class GunTimer : MonoBehaviour
{
    private bool _iniciar;
    private float _tempoPrivate;
    private bool _sinal;

    

    // Update is called once per frame
    void Update()
    {
        if (_iniciar)
        {
            _tempoPrivate -= Time.deltaTime;

            if(_tempoPrivate <= 0)
            {
                _sinal = true;
            }
        }
    }
    
    public void Iniciar(float tempo)
    {
        if (!_iniciar)
        {
           _tempoPrivate = tempo;
            _iniciar = true;
        }
       
    }

    public bool Sinalizar()
    {
        return _sinal;
    }

    public void Reiniciar()
    {
        _iniciar = false;
        _sinal = false;
    }
}
