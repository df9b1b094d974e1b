/*
 * A value type that carries only an event name, the key listeners are matched on; EventsType lists
 * names, but name itself is a free string.
 */
using UnityEngine;

public struct CylerexEvent {

    public enum EventsType {
        inGameFreePeople,
        inGameSoldierDie,
        inGameZombieDie,
        inGameCitizenDie,
        inGameItemTaken,
        inGameStateStarted,
        inGameStatePlaying,
        inGameStateGameOver,
        inGameStateGameFinished
    }

    public string name;

    public CylerexEvent(string name) {
        this.name = name;
    }

    public string toString() {
        return name;
    }
}
