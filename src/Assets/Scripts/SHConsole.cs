/*
 * A reflection-based developer console. Init scans the executing assembly for classes carrying
 * SHConsoleCommand and records their tagged methods as commands and their tagged fields and
 * properties as named values. Execute splits a typed line into words, picks an overload by
 * argument count, converts each word to its parameter's type with ParseArgument, and invokes the
 * method on the instance named by the attribute's Object setting. The built-in set, get,
 * listValues and listCommands commands work on the recorded values, and AutoComplete lists
 * signature strings. Init must run before Execute or AutoComplete, since both read the tables it
 * fills.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Reflection;
using System.Text;
using System.Linq;

namespace Assets.Scripts
{
    /// <summary>
    /// Tags a class as a source of commands, or a method, field or property as a command or value;
    /// Init only looks at members of classes that carry the tag themselves.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Class | AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
    public class SHConsoleCommand : Attribute
    {
        /// <summary>
        /// Name used in the console; when null or empty, the member's own name is used.
        /// </summary>
        public string Alias { get; set; }
        /// <summary>
        /// Name of a public field or property on the declaring class, read without an instance,
        /// that supplies the object to invoke on; when empty, the target is null, which suits
        /// static members.
        /// </summary>
        public string Object { get; set; }
        /// <summary>
        /// When true, ExecuteCommand calls AppSHConsole.Instance.Kill(), if that instance exists,
        /// before invoking the method.
        /// </summary>
        public bool Autokill { get; set; }
    }

    /// <summary>
    /// Object = "Instance" makes the built-in commands below run on the static Instance field,
    /// which Init assigns before scanning, so this class is found by its own scan.
    /// </summary>
    [SHConsoleCommand(Object = "Instance")]
    public class SHConsoleCommands
    {
        public static SHConsoleCommands Instance;

        /// <summary>
        /// One name can map to several methods, which is how overloads work; Init sorts each list
        /// by its Autocomplete text.
        /// </summary>
        private Dictionary<string, List<ConsoleCommandMethodInfo>> commandMethods = new Dictionary<string, List<ConsoleCommandMethodInfo>>();
        /// <summary>
        /// Value names must be unique across all scanned classes, since Dictionary.Add throws on a
        /// repeated name.
        /// </summary>
        private Dictionary<string, ConsoleCommandFieldInfo> commandFields = new Dictionary<string, ConsoleCommandFieldInfo>();

        public List<string> CommandBuffer = new List<string>();

        /// <summary>
        /// Data shared by commands and values: the console name, the declaring class and the name
        /// of the member that supplies the instance.
        /// </summary>
        private class ConsoleCommandMemberInfo
        {
            public ConsoleCommandParameterInfo[] Parameters;

            public string Name { get; private set; }
            public Type ClassType { get; private set; }
            public string ObjectName { get; private set; }
            public bool Autokill { get; private set; }

            /// <summary>
            /// Resolved on every read, so a later change to that member is seen. A public field
            /// named ObjectName is tried first, then a public property; the result is null when
            /// ObjectName is empty or neither exists.
            /// </summary>
            public object Object
            {
                get
                {
                    object obj = null;
                    if (!string.IsNullOrEmpty(this.ObjectName))
                    {
                        FieldInfo fieldInfo = this.ClassType.GetField(this.ObjectName);
                        if (fieldInfo != null)
                        {
                            obj = fieldInfo.GetValue(null);
                        }
                        else
                        {
                            PropertyInfo propertyInfo = this.ClassType.GetProperty(this.ObjectName);
                            if (propertyInfo != null)
                            {
                                obj = propertyInfo.GetValue(null, new object[] { });
                            }
                        }
                    }
                    return obj;
                }
            }

            public ConsoleCommandMemberInfo(Type classType, string objectName)
            {
                this.ClassType = classType;
                this.ObjectName = objectName;
            }

            /// <summary>
            /// Takes the name from Alias, falling back to the member name, and lets a member-level
            /// Object override the class-level one from the constructor. Indexing [0] relies on the
            /// caller having checked that the attribute is present, as Init does.
            /// </summary>
            public virtual void Init(MemberInfo memberInfo)
            {
                SHConsoleCommand attribute =
                memberInfo.GetCustomAttributes(typeof(SHConsoleCommand), true)[0] as SHConsoleCommand;

                if (!string.IsNullOrEmpty(attribute.Alias))
                {
                    this.Name = attribute.Alias;
                }
                else
                {
                    this.Name = memberInfo.Name;
                }

                this.Autokill = attribute.Autokill;

                if (!string.IsNullOrEmpty(attribute.Object))
                {
                    this.ObjectName = attribute.Object;
                }

            }

        }

        public enum ExecutionStatus
        {
            Failure = 0,
            Success = 1,
            SyntaxError = 2,
            CommandNotFound = 3,
            InvalidArguments = 4
        }

        /// <summary>
        /// A status plus a message for the console; when no message is passed, Init supplies a
        /// default text for the status, and Success gets null.
        /// </summary>
        public class ExecutionResult
        {
            public ExecutionStatus Status;
            public string Message;

            public ExecutionResult(ExecutionStatus status, string message = null)
            {
                Init(status, message);
            }

            public void Init(ExecutionStatus status, string message = null)
            {
                Status = status;
                if (string.IsNullOrEmpty(message))
                {
                    switch (Status)
                    {
                        case ExecutionStatus.Failure:
                            Message = "Failure";
                            break;
                        case ExecutionStatus.CommandNotFound:
                            Message = "Command not found";
                            break;
                        case ExecutionStatus.InvalidArguments:
                            Message = "Invalid arguments";
                            break;
                        case ExecutionStatus.SyntaxError:
                            Message = "Syntax Error";
                            break;
                        case ExecutionStatus.Success:
                            Message = null;
                            break;
                    }
                }

                else
                {
                    Message = message;
                }
            }

        }

        /// <summary>
        /// Wraps either a property or a field (Init passes exactly one non-null) so set and get
        /// treat both alike; Type is the member's declared type, used to parse the text given to
        /// set.
        /// </summary>
        private class ConsoleCommandFieldInfo : ConsoleCommandMemberInfo
        {
            public PropertyInfo PropertyInfo { get; private set; }
            public FieldInfo FieldInfo { get; private set; }
            public Type Type { get; private set; }

            public MemberInfo MemberInfo
            {
                get { return PropertyInfo != null ? (MemberInfo)PropertyInfo : FieldInfo; }
            }

            public ConsoleCommandFieldInfo(PropertyInfo propertyInfo, FieldInfo fieldInfo, Type classType, string objectName)
                : base(classType, objectName)
            {
                PropertyInfo = propertyInfo;
                FieldInfo = fieldInfo;
                if (PropertyInfo != null)
                    Type = PropertyInfo.PropertyType;
                else if (FieldInfo != null)
                    Type = FieldInfo.FieldType;
            }

            /// <summary>
            /// Reads and writes both go through the Object getter, so the target is looked up again
            /// on each call.
            /// </summary>
            public void SetValue(object value)
            {
                if (PropertyInfo != null)
                    PropertyInfo.SetValue(this.Object, value, null);
                else if (FieldInfo != null)
                    FieldInfo.SetValue(this.Object, value);
            }

            public object GetValue()
            {
                object value = null;
                if (PropertyInfo != null)
                    value = PropertyInfo.GetValue(this.Object, null);
                else if (FieldInfo != null)
                    value = FieldInfo.GetValue(this.Object);
                return value;
            }

            public void Init()
            {
                base.Init(MemberInfo);
            }
        }

        private class ConsoleCommandMethodInfo : ConsoleCommandMemberInfo
        {
            public ConsoleCommandParameterInfo[] Parameters;
            public MethodInfo MethodInfo { get; private set; }
            /// <summary>
            /// Count of optional parameters; Parameters.Length minus this is the fewest arguments
            /// Execute will accept for this overload.
            /// </summary>
            public int DefaultParametersAmount;
            public string Autocomplete { get; private set; }

            public ConsoleCommandMethodInfo(MethodInfo methodInfo, Type classType, string objectName) : base(classType, objectName)
            {
                this.MethodInfo = methodInfo;
            }

            /// <summary>
            /// Builds the signature text by appending " $name" per parameter and "=default" for
            /// optional ones. For example, a method aliased "spawn" with (string prefab, int count
            /// = 1) gives "spawn $prefab $count=1".
            /// </summary>
            public void Init()
            {
                base.Init(this.MethodInfo);

                StringBuilder parsLine = new StringBuilder();
                ParameterInfo[] parameters = MethodInfo.GetParameters();
                int i = 0;
                this.Parameters = new ConsoleCommandParameterInfo[parameters.Length];
                foreach (ParameterInfo parameter in parameters)
                {
                    parsLine.Append(" $");
                    parsLine.Append(parameter.Name);
                    if(parameter.IsOptional)
                    {
                        parsLine.Append("=");
                        parsLine.Append(parameter.DefaultValue);
                        DefaultParametersAmount++;
                    }
                    Parameters[i++] = new ConsoleCommandParameterInfo(parameter);
                }

                this.Autocomplete = Name + parsLine.ToString();
            }
        }


        /// <summary>
        /// Copies what ExecuteCommand needs per parameter: its type for parsing and its default for
        /// an omitted optional argument.
        /// </summary>
        private class ConsoleCommandParameterInfo
        {
            public string Name { get; private set; }
            public Type Type { get; private set; }
            public bool Optional { get; private set; }
            public object DefaultValue { get; private set; }

            public ConsoleCommandParameterInfo(ParameterInfo parameterInfo)
            {
                Name = parameterInfo.Name;
                Type = parameterInfo.ParameterType;
                Optional = parameterInfo.IsOptional;
                DefaultValue = parameterInfo.DefaultValue;
            }
        }

        /// <summary>
        /// Every type in the executing assembly is checked. For each tagged class, the class-level
        /// Object value is read once and handed to each member, where the member's own Object can
        /// replace it. Only public members are seen, since GetMethods, GetFields and GetProperties
        /// are called without binding flags.
        /// </summary>
        public void Init()
        {
            Instance = this;
            Assembly assembly = Assembly.GetExecutingAssembly();
            Type[] types = assembly.GetTypes();
            foreach (Type type in types)
            {
                if (type.GetCustomAttributes(typeof(SHConsoleCommand), true).Length > 0)
                {
                    string objectName = ((SHConsoleCommand)type.GetCustomAttributes(typeof(SHConsoleCommand), true)[0]).Object;
                    MethodInfo[] methods = type.GetMethods();
                    foreach (MethodInfo method in methods)
                    {
                        if (method.GetCustomAttributes(typeof(SHConsoleCommand), true).Length > 0)
                        {
                            ConsoleCommandMethodInfo commandMethodInfo = new ConsoleCommandMethodInfo(method, type, objectName);
                            commandMethodInfo.Init();
                            List<ConsoleCommandMethodInfo> methodsList;
                            if (commandMethods.TryGetValue(commandMethodInfo.Name, out methodsList))
                            {
                                methodsList.Add(commandMethodInfo);
                            }
                            else
                            {
                                methodsList = new List<ConsoleCommandMethodInfo>();
                                methodsList.Add(commandMethodInfo);
                                commandMethods.Add(commandMethodInfo.Name, methodsList);
                            }
                        }
                    }

                    FieldInfo[] fields = type.GetFields();
                    foreach (FieldInfo field in fields)
                    {
                        if (field.GetCustomAttributes(typeof(SHConsoleCommand), true).Length > 0)
                        {
                            ConsoleCommandFieldInfo commandFieldInfo = new ConsoleCommandFieldInfo(null, field, type, objectName);
                            commandFieldInfo.Init();
                            commandFields.Add(commandFieldInfo.Name, commandFieldInfo);
                        }
                    }
                    PropertyInfo[] properties = type.GetProperties();
                    foreach (PropertyInfo property in properties)
                    {
                        if (property.GetCustomAttributes(typeof(SHConsoleCommand), true).Length > 0)
                        {
                            ConsoleCommandFieldInfo commandPropertyInfo = new ConsoleCommandFieldInfo(property, null, type, objectName);
                            commandPropertyInfo.Init();
                            commandFields.Add(commandPropertyInfo.Name, commandPropertyInfo);
                        }
                    }
                }
            }
            // Sorting by signature text fixes the order in which Execute tries overloads and
            // AutoComplete lists them; "tp $x" sorts before "tp $x $y" because a prefix comes
            // first.
            foreach (List<ConsoleCommandMethodInfo> value in commandMethods.Values)
            {
                value.Sort(Comparison);
            }
        }

        private int Comparison(ConsoleCommandMethodInfo consoleCommandMethodInfo0, ConsoleCommandMethodInfo consoleCommandMethodInfo1)
        {
            return (consoleCommandMethodInfo0.Autocomplete.CompareTo(consoleCommandMethodInfo1.Autocomplete));
        }

        /// <summary>
        /// Executes a command, given its text representation. Returns execution result to use in SHConsole.
        /// </summary>
        /// <param name="command"> The command. </param>
        /// <returns> The execution status. </returns>
        public ExecutionResult Execute(string command)
        {
            ExecutionResult result = new ExecutionResult(ExecutionStatus.Failure);
            // History of entered lines: consecutive repeats are stored once, so entering "get
            // speed" twice adds one entry. Unknown commands are recorded too.
            if (this.CommandBuffer.Count == 0 || !CommandBuffer[CommandBuffer.Count - 1].Equals(command))
                CommandBuffer.Add(command);
            List<string> commandNameAndArgs = new List<string>();
            bool quotes = false;
            StringBuilder arg = new StringBuilder();
            // Splits on spaces outside double quotes; quote marks are dropped and only toggle
            // quoting. E.g. set name "Big Bob" gives set, name, Big Bob. Two spaces in a row yield
            // an empty word, which counts as an argument.
            for (int i = 0; i < command.Length; i++)
            {
                if (command[i] == ' ' && !quotes)
                {
                    commandNameAndArgs.Add(arg.ToString());
                    arg.Remove(0, arg.Length);
                } else if (command[i] == '"' && !quotes)
                {
                    quotes = true;
                } else if (command[i] == '"' && quotes)
                {
                    quotes = false;
                } else
                {
                    arg.Append(command[i]);
                }
            }
            // The last word is added after the loop, so even an empty line yields one word and
            // index 0 below always exists.
            commandNameAndArgs.Add(arg.ToString());
            arg.Remove(0, arg.Length);
            // Lookup is case-sensitive; when no name matches, the result becomes CommandNotFound.
            List<ConsoleCommandMethodInfo> executingMethods = commandMethods.Keys.Contains(commandNameAndArgs[0]) ?
                commandMethods[commandNameAndArgs[0]] : null;
            if (executingMethods != null)
            {
                // argsAmount excludes the command name. With sorted overloads "tp $x" and "tp $x
                // $y", input "tp 1 2" keeps "tp $x" only as a fallback (2 arguments against 1
                // parameter) and then breaks on "tp $x $y".
                int argsAmount = commandNameAndArgs.Count - 1;
                ConsoleCommandMethodInfo method = null;
                foreach (var possibleMethod in executingMethods)
                {
                    // The first overload, in sorted order, whose required parameter count is
                    // covered and that takes every argument wins. Failing that, the first covered
                    // one is used and extra arguments beyond its parameter count are ignored.
                    if (argsAmount >= (possibleMethod.Parameters.Length - possibleMethod.DefaultParametersAmount))
                    {
                        if (method == null)
                            method = possibleMethod;
                        if (argsAmount <= possibleMethod.Parameters.Length)
                        {
                            method = possibleMethod;
                            break;
                        }
                    }
                }
                if (method != null)
                {
                    result = ExecuteCommand(method, commandNameAndArgs.ToArray());
                } else
                {
                    // Reached when every overload needs more arguments than were given.
                    result.Init(ExecutionStatus.InvalidArguments);
                }
            }
            else result.Init(ExecutionStatus.CommandNotFound);
            return result;
        }

        //Console commands
        [SHConsoleCommand(Alias = "set")]
        public string SetValue(string alias, string value)
        {
            // Returns text that ExecuteCommand turns into the message: "" after a store, otherwise
            // an error text. In both cases the status is Success.
            string result = "Value not found";
            if (commandFields.ContainsKey(alias))
            {
                var field = commandFields[alias];
                // A value that fails to parse into a value-type field is refused.
                object val = ParseArgument(value, field.Type);
                // A null for a reference type, such as a GameObject name with no match, is stored
                // as null.
                if (val == null && field.Type.IsValueType)
                    return "Invalid arguments";
                field.SetValue(val);
                result = "";
            }
            return result;
        }

        [SHConsoleCommand(Alias = "get")]
        public string GetValue(string alias)
        {
            string result = "Value not found";
            if (commandFields.ContainsKey(alias))
            {
                var field = commandFields[alias];
                object val = field.GetValue();
                if (val != null)
                    result = val.ToString();
                else
                    result = "null";
            }
            return result;

        }

        [SHConsoleCommand(Alias = "listValues")]
        public string ListValues()
        {
            StringBuilder values = new StringBuilder();
            // Names are joined by single spaces with a trailing space, in dictionary enumeration
            // order.
            foreach (string v in commandFields.Keys)
            {
                values.Append(v);
                values.Append(' ');
            }
            return values.ToString();
        }

        [SHConsoleCommand(Alias = "listCommands")]
        public string ListCommands()
        {
            StringBuilder values = new StringBuilder();
            foreach (string c in commandMethods.Keys)
            {
                values.Append(c);
                values.Append(' ');
            }
            return values.ToString();
        }


        /// <summary>
        /// Converts words 1..n to the method's parameter types. A missing trailing word takes the
        /// parameter's default when it is optional and otherwise gives InvalidArguments; words
        /// beyond the parameter count are ignored. E.g. for "spawn $prefab $count=1", "spawn Cube"
        /// passes count = 1.
        /// </summary>
        private ExecutionResult ExecuteCommand(ConsoleCommandMethodInfo commandMethod, string[] commandNameAndArgs)
        {
            ExecutionResult result = new ExecutionResult(ExecutionStatus.SyntaxError);
            object[] parameters = new object[commandMethod.Parameters.Length];
            object[] args = new object[parameters.Length];
            // i walks the words, where 0 is the command name, so parameter i - 1 pairs with word
            // i.
            for (int i = 1; i < parameters.Length + 1; i++)
            {
                object arg = null;
                if (i < commandNameAndArgs.Length)
                {
                    // A failed parse, or a name with no matching object or component, yields
                    // InvalidArguments.
                    arg = ParseArgument(commandNameAndArgs[i], commandMethod.Parameters[i - 1].Type);
                    if (arg == null)
                    {
                        result.Init(ExecutionStatus.InvalidArguments);
                        return result;
                    }
                }
                else if (commandMethod.Parameters[i - 1].Optional)
                {
                    arg = commandMethod.Parameters[i - 1].DefaultValue;
                }
                else
                {
                    result.Init(ExecutionStatus.InvalidArguments);
                    return result;
                }
                args[i - 1] = arg;
            }
            // Status is set to Success and Autokill runs before the method is invoked; an
            // exception thrown by the method is not caught here.
            result.Init(ExecutionStatus.Success);
            if (commandMethod.Autokill && AppSHConsole.Instance != null)
            {
                AppSHConsole.Instance.Kill();
            }
            // A non-null return value becomes the message through ToString; a void method returns
            // null, leaving Success's null message.
            object executionResult = commandMethod.MethodInfo.Invoke(commandMethod.Object, args);
            if (executionResult != null)
            {
                result.Message = executionResult.ToString();
            }
            return result;
        }

        /// <summary>
        /// Returns null whenever the text can't be turned into the type, which callers treat as
        /// invalid input. Strings pass through, GameObjects and Components are found by object
        /// name, and other types go through their own static TryParse.
        /// </summary>
        private object ParseArgument(string argument, Type type)
        {
            object result = null;
            if (type.Equals(typeof(string)))
            {
                result = argument;
            }
            else if (type.Equals(typeof(bool)))
            {
                int intRes;
                // Any integer works as a bool, 0 being false and anything else true; otherwise
                // bool.TryParse accepts true or false text.
                if (int.TryParse(argument, out intRes))
                {
                    result = intRes == 0 ? false : true;
                } else
                {
                    result = TryParse(argument, type);
                }
            }
            else if (type.Equals(typeof(GameObject)))
            {
                // GameObject.Find only returns an active object with that name, and otherwise
                // null.
                result = GameObject.Find(argument);
            }
            else if (type.IsSubclassOf(typeof(Component)))
            {
                // Components are looked up by GameObject name. If no object has that name, the
                // result is null.
                GameObject obj = GameObject.Find(argument);
                if (obj != null)
                {
                    // A component on the object itself is preferred; its children are searched
                    // only when it has none.
                    result = obj.GetComponent(type);
                    if (result == null)
                        result = obj.GetComponentInChildren(type);
                }
            }
            else
            {
                result = TryParse(argument, type);
            }

            return result;
        }


        /// <summary>
        /// Looks up a public static TryParse(string, out T) on the type itself, such as
        /// int.TryParse; after Invoke the parsed value sits in parameters[1]. A type with no such
        /// method, or text the method rejects, gives null.
        /// </summary>
        private object TryParse(string thingToParse, Type type)
        {
            MethodInfo tryParse = type.GetMethod("TryParse",
              BindingFlags.Static | BindingFlags.Public
              , null, new Type[] { typeof(string), type.MakeByRefType() }, null);

            if (tryParse != null)
            {
                object[] parameters = new object[] { thingToParse, null };
                if ((bool)tryParse.Invoke(null, parameters))
                {
                    return parameters[1];
                }
            }
            return null;
        }

        /// <summary>
        /// Returns a list of autocomplete strings to use in SHConsole. 
        /// </summary>
        /// <returns> The list of autocomplete strings. </returns>
        /// <param name="inputCommand"> Current value of the console's input field. </param>
        /// <param name="index"> Parameters' number that was entered in the inputfield. </param>
        public List<string> AutoComplete(string inputCommand, int index = 0)
        {
            List<string> result = new List<string>();
            // Only the first space-separated word is matched, as a case-sensitive prefix of
            // command names, and every overload of each matching name is listed. E.g. "se" gives
            // "set $alias $value".
            var args = inputCommand.Split(' ');
            string subC = null;
            if (args.Length > 0)
            {
                subC = args[0];
            }
            if (!string.IsNullOrEmpty(subC))
            {
                foreach (string name in commandMethods.Keys)
                {
                    if (name.StartsWith(subC))
                        foreach (ConsoleCommandMethodInfo method in commandMethods[name])
                        {
                            result.Add(method.Autocomplete);
                        }
                }
            }
            else
            {
                // With an empty first word, the list begins with an empty entry followed by every
                // command's signature.
                result.Add("");
                foreach (string name in commandMethods.Keys)
                {
                    foreach (ConsoleCommandMethodInfo method in commandMethods[name])
                    {
                        result.Add(method.Autocomplete);
                    }
                }
            }
            return result;
        }
    }
}
