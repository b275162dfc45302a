// Small working replacement for the Unity achievements package the game uses (namespace Achievement): the definitions
// read from achievements.txt next to the game's binaries, each achievement's state, and variables whose changes report
// progress and complete their achievement once its condition is met.
using System;
using System.Collections.Generic;
using System.IO;

namespace Achievement
{
	public class AchievementDefinition
	{
		public enum Type { Bool, Int }
		public string name, title, description;
		public Type type;
		public bool conditionBoolValue;
		public int conditionIntValue;
	}

	public class AchievementManager
	{
		public class AchievementState
		{
			public bool completed;
			public int progressValue;
		}

		static AchievementManager instance;
		public static AchievementManager Instance {
			get { return instance ?? (instance = new AchievementManager()); }
		}

		/// <summary>Host side, not the package's: a new run of the game starts with a new manager (the start calls it).</summary>
		public static void Reset() { instance = null; }

		public List<AchievementDefinition> Definitions = new List<AchievementDefinition>();
		readonly Dictionary<string, AchievementState> states = new Dictionary<string, AchievementState>();
		public event Action<AchievementDefinition> onComplete;
		public event Action<AchievementDefinition, int, int> onIntProgress;

		// Each line of the data file: name, Bool or Int, target, title, description (tab separated); # starts a comment.
		AchievementManager() {
			foreach (string line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "achievements.txt"))) {
				if (line.Trim().Length == 0 || line.StartsWith("#")) continue;
				string[] f = line.Split('\t');
				AchievementDefinition d = new AchievementDefinition { name = f[0], title = f[3], description = f[4] };
				d.type = (AchievementDefinition.Type)Enum.Parse(typeof(AchievementDefinition.Type), f[1]);
				if (d.type == AchievementDefinition.Type.Bool) d.conditionBoolValue = bool.Parse(f[2]);
				else d.conditionIntValue = int.Parse(f[2]);
				Definitions.Add(d);
				states[d.name] = new AchievementState();
			}
		}

		public AchievementState GetAchievementState(string name) {
			AchievementState s;
			if (!states.TryGetValue(name, out s)) throw new ArgumentException("No achievement named " + name);
			return s;
		}

		public void MarkCompleted(string name) { GetAchievementState(name).completed = true; }

		internal void VariableChanged<T>(AchievementVariable<T> variable) where T : IComparable {
			AchievementState s = GetAchievementState(variable.name);
			AchievementDefinition d = Definitions.Find(x => x.name == variable.name);
			bool met;
			if (d.type == AchievementDefinition.Type.Int) {
				int was = s.progressValue;
				s.progressValue = Convert.ToInt32(variable.Value);
				if (was != s.progressValue && onIntProgress != null) onIntProgress(d, was, s.progressValue);
				met = s.progressValue >= d.conditionIntValue;
			}
			else met = Convert.ToBoolean(variable.Value) == d.conditionBoolValue;
			if (met && !s.completed) {
				s.completed = true;
				if (onComplete != null) onComplete(d);
			}
		}
	}

	public class AchievementVariable<T> where T : IComparable
	{
		internal readonly string name;
		T value;

		public AchievementVariable(string name) { this.name = name; }

		public T Value {
			get { return value; }
			set {
				this.value = value;
				AchievementManager.Instance.VariableChanged(this);
			}
		}
	}
}
