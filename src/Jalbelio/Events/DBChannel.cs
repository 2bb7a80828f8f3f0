/*
 * Defines a GameEvent base class with a channelName field and an empty InitDone subclass.
 */
using UnityEngine;
using Jalbelio.Events;
using Jalbelio.Base;

namespace Jalbelio.Events {
  public class DBChannel : GameEvent {

    public string channelName = "DBChannel";

    public class InitDone : DBChannel {}
  }
}
