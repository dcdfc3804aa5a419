/*
 * Pairs an identifier with a table of named skill ranges, filled in after construction through the
 * Skills dictionary.
 */
using System;
using System.Collections.Generic;

namespace ObjectPersistence {
  public class PlayerCreationObject {

    private Dictionary<String, MinMax> skills = new Dictionary<string, MinMax>();

    public PlayerCreationObject(String id) {
      ID = id;
    }

    public String ID { get; set; }

    public Dictionary<String, MinMax> Skills {
      get {
        return skills;
      }
    }
  }
}
