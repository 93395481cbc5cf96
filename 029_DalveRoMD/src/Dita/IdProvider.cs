/*
 * Produces IDs for rendered elements from one of three sources: an explicit id, a slug of the
 * content text, or a name-plus-GUID fallback. A stack of scopes, one per open topic, keeps element
 * IDs unique within a topic by appending a dash and counter. Topic IDs are made unique against a
 * set of every topic ID seen in this render. StartScope and EndScope must be called in pairs
 * around each topic, as RenderContext does.
 */
using System.Collections.Generic;
using System.Text;
using DalveRo.Kit.Extensions;

namespace DalveRo.MD.Dita
{
    /// <summary>
    /// Generate ID for elements that has no IDs.
    /// </summary>
    sealed class IdProvider: IIdProvider
    {
        readonly RenderOptions fOptions;
        readonly HashSet<string> fGlobals = new HashSet<string>();
        readonly Stack<HashSet<string>> fCache = new Stack<HashSet<string>>();

        public IdProvider(RenderOptions options)
        {
            fOptions = options;
        }

        public void StartScope(string id)
        {
            // The topic's own id goes into both the global set and its new scope, so no element
            // inside the topic reuses it.
            fGlobals.Add(id);
            fCache.Push(new HashSet<string>());
            _Current.Add(id);
        }

        public void EndScope()
        {
            fCache.Pop();
        }

        public string GenerateId(DitaClass cls, string id)
        {
            // Returns the class's local name joined to a new GUID, so results never repeat.
            return _CreateUUID(cls.LocalName);
        }

        public string GenerateId(string content, string id)
        {
            return _Create(content, _Current, id);
        }

        public string GenerateTopicId(string content, string id)
        {
            // Uniqueness is checked against all topics, then the result is also recorded in the
            // enclosing topic's scope, if one is open, so later element IDs there avoid it.
            string uniqueId = _Create(content, fGlobals, id);
            _Current?.Add(uniqueId);
            return uniqueId;
        }

        HashSet<string> _Current => 
            fCache.Count == 0 ? null : fCache.Peek();

        string _Create(string content, HashSet<string> scope, string id)
        {
            // With no open scope there is nothing to compare with, so the stem is returned
            // unchanged.
            if (scope == null)
            {
                return _CreateStemId(content, id);
            }
            char dash = fOptions.IdDash;
            string stemId = _CreateStemId(content, id);
            int i = 0;
            // Suffixes accumulate: with dash '_' and both "intro" and "intro_1" taken, the loop
            // tries "intro_1" and then "intro_1_2".
            while (scope.Contains(stemId))
            {
                stemId += dash.ToString() + (++i);
            }
            scope.Add(stemId);
            return stemId;
        }

        string _CreateStemId(string content, string id = null)
        {
            // An explicit id becomes the stem as is; _Create may still append a suffix if it
            // collides.
            if (id.HasValue())
            {
                return id;
            }
            if (!content.HasValue())
            {
                // Empty content gives "_" followed by a GUID, because the null name concatenates
                // as an empty string.
                return _CreateUUID();
            }
            char dash = fOptions.IdDash;
            string dashChars = fOptions.IdDashChars;
            bool noDups = fOptions.IdNoDupDashes;
            var sb = new StringBuilder(content.Length);
            try
            {
                foreach (char ch in content)
                {
                    if (ch == '\0') continue;
                    if (char.IsLetter(ch))
                    {
                        sb.Append(char.ToLower(ch));
                    }
                    else if (char.IsDigit(ch))
                    {
                        sb.Append(ch);
                    }
                    else if (dashChars.IndexOf(ch) >= 0)
                    {
                        // Example with dash '_', dash chars " -_" and IdNoDupDashes set: "Hello,
                        // World - 2" becomes "hello_world_2"; the comma is dropped as neither
                        // letter, digit nor dash char, and without the flag the result is
                        // "hello_world___2".
                        if (!noDups || sb.Length <= 0 || sb[sb.Length - 1] != dash)
                        {
                            sb.Append(dash);
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                Notify.Log(ex);
            }
            return sb.ToString();
        }

        string _CreateUUID(string name = null)
        {
            return name + '_' + System.Guid.NewGuid();
        }
    }
}
