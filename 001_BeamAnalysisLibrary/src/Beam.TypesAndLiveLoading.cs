/*
 * Defines the enumerations that classify beams, sections, exposure and slab load sharing, together
 * with the dead-load and live-load records a Beam holds. DeadLoading and LiveLoading each write
 * their fields to a "÷"-separated string through Utility.ListToString and read them back in
 * FromString by position, so both sides must keep the same field order. LiveLoading keeps a
 * dictionary from occupancy category to load value, and the order of its keys is the index that
 * selection lists use. ChangeSelection and Evaluate resolve the current category to a value, and
 * Evaluate also writes it back to the owning Beam's Qk. AreaOfSlab converts slab lengths from
 * millimetres to metres and returns the area tributary to the beam under the chosen distribution.
 */
using System;
using System.Collections.Generic;

namespace BeamAnalysisLibrary
{
	public partial class Beam
	{
		public enum Forms
		{
			Custom,
			SimplySupported,
			LeftCantilever,
			RightCantilever,
			LeftProppedCantilever,
			RightProppedCantilever,
			FixedEnded,
			TwoSpanContinuousBeam,
			ThreeSpanContinuousBeam,
			FourSpanContinuousBeam,
			FiveSpanContinuousBeam
		}

		public enum Types
		{
			Custom,
			SimplySupported,
			Cantilever,
			ProppedCantilever,
			FixedEnded,
			ContinuousBeam
		}

		/// <summary>
		/// Members start at 1, so the enum's default value 0 matches no named member; the same
		/// holds for SectionKinds and SlabLoadDistributions.
		/// </summary>
		public enum EnvironmentalConditions
		{
			Mild = 1,
			Moderate = 2,
			Severe = 3,
			VerySevere = 4,
			MostSevere = 5,
			Abrasive = 6
		}

		public enum SectionKinds
		{
			Rectangular = 1,
			TSection = 2,
			LeftLSection = 3,
			RightLSection = 4
		}

		/// <summary>
		/// Stored as its integer value by DeadLoading.ToString and cast back from that integer in
		/// FromString.
		/// </summary>
		public enum SlabLoadDistributions
		{
			HalfWeight = 1,
			Triangular = 2,
			Trapezoidal = 3
		}

		public partial struct DeadLoading
		{
			/// <summary>
			/// Field positions 0 to 19 written here must match the indexes read in FromString. The
			/// distribution is written as its integer, and the description strings are written as
			/// they are.
			/// </summary>
			public string ToString()
			{
				var List = new List<string>();
				List.Add(Gk.ToString());
				List.Add(AutoUpdate.ToString());
				List.Add(ConcreteUnitWeight.ToString());
				List.Add(UseWallWeight.ToString());
				List.Add(WallWeightDescription);
				List.Add(WallUnitWeight.ToString());
				List.Add(WallFinishesUnitWeight.ToString());
				List.Add(WallHeight.ToString());
				List.Add(UseSlabWeight.ToString());
				List.Add(SlabWeightDescription);
				List.Add(SlabLength.ToString());
				List.Add(SlabBreadth.ToString());
				List.Add(SlabDepth.ToString());
				List.Add(BeamOnShorterSide.ToString());
				List.Add(SlabFinishesUnitWeight.ToString());
				List.Add(((int)SlabLoadDistribution).ToString());
				List.Add(SlabOnBothSides.ToString());
				List.Add(UseOtherWeight.ToString());
				List.Add(OtherLoad.ToString());
				List.Add(OtherLoadDescription);
				return Utility.ListToString(List, "÷");
			}

			/// <summary>
			/// Rebinds the record to its owning beam before parsing each field by position. Fewer
			/// than 20 items causes an index exception, and a malformed number or boolean causes a
			/// FormatException.
			/// </summary>
			public void FromString(Beam Beam, string DataSource)
			{
				this.Beam = Beam;
				var List = Utility.ListFromString(DataSource, "÷");
				Gk = decimal.Parse(List[0]);
				AutoUpdate = bool.Parse(List[1]);
				ConcreteUnitWeight = decimal.Parse(List[2]);
				UseWallWeight = bool.Parse(List[3]);
				WallWeightDescription = List[4];
				WallUnitWeight = decimal.Parse(List[5]);
				WallFinishesUnitWeight = decimal.Parse(List[6]);
				WallHeight = decimal.Parse(List[7]);
				UseSlabWeight = bool.Parse(List[8]);
				SlabWeightDescription = List[9];
				SlabLength = decimal.Parse(List[10]);
				SlabBreadth = decimal.Parse(List[11]);
				SlabDepth = decimal.Parse(List[12]);
				BeamOnShorterSide = bool.Parse(List[13]);
				SlabFinishesUnitWeight = decimal.Parse(List[14]);
				SlabLoadDistribution = (SlabLoadDistributions)int.Parse(List[15]);
				SlabOnBothSides = bool.Parse(List[16]);
				UseOtherWeight = bool.Parse(List[17]);
				OtherLoad = decimal.Parse(List[18]);
				OtherLoadDescription = List[19];
			}

			/// <summary>
			/// Lengths are in millimetres, and each is divided by 1000 so the result is in square
			/// metres. An enum value not handled below returns the zero held in Result.
			/// </summary>
			private decimal AreaOfSlab(SlabLoadDistributions Distribution)
			{
				Boolean B = true;
				decimal Result = new decimal();

				// Half the Floor Area (q = Abcd / 2L and L = Smaller Side Length)

				switch (Distribution)
				{
					// Both branches compute shorter × longer / 2. For example, 3000 mm by 5000 mm
					// gives 3 × 5 / 2 = 7.5 m².
					case SlabLoadDistributions.HalfWeight:
						if (BeamOnShorterSide)
						{
							if (BeamOnShorterSide == B)
							{
								return ((ShorterSlabLength() / 1000) * ((LongerSlabLength() / 1000) / 2));
							}
						}
						else
						{
							return ((LongerSlabLength() / 1000) * ((ShorterSlabLength() / 1000) / 2));
						}
						break;
					case SlabLoadDistributions.Triangular:
						// This is a triangle with base S and height S/2. With S = 3000 mm the
						// result is 0.5 × 3 × 1.5 = 2.25 m².
						return ((decimal)0.5 * ((ShorterSlabLength() / 1000)) * ((ShorterSlabLength() / 1000) / 2));
					case SlabLoadDistributions.Trapezoidal:
						// This is a trapezoid with parallel sides L and L − S and height S/2. With
						// S = 3000 mm and L = 5000 mm the result is 0.5 × 1.5 × (2 + 5) = 5.25 m².
						return ((decimal)0.5 * ((ShorterSlabLength() / 1000) / 2) * (((LongerSlabLength() - ShorterSlabLength()) / 1000) + (LongerSlabLength() / 1000)));
				}
				return Result;
			}
		}

		public struct LiveLoading
		{
			/// <summary>
			/// Key order defines the list index used by FindIndex and FindSelection, and
			/// UserDefined comes first at index 0. Its value is 0 until a custom load is set
			/// through ChangeSelection.
			/// </summary>
			Dictionary<LiveLoads, decimal> LiveLoadValues;
			public Beam Beam;
			public decimal Qk;

			public LiveLoads Selection;

			/// <summary>
			/// Enum values skip numbers, so a member's numeric value is not its position in the
			/// selection list. ToString stores the numeric value, while the UI methods work with
			/// positions.
			/// </summary>
			public enum LiveLoads
			{
				UserDefined = 0,
				Bedrooms = 1,
				Dormitories = 2,
				Wards = 11,
				Dining = 12,
				Laundries = 13,
				EquipmentRoom = 14,
				Toilets = 15,
				ReadingRoomNoBookStore = 21,
				Classrooms = 31,
				Chapels = 32,
				Laboratories = 33,
				Kitchen = 34,
				InstitutionalLaundries = 35,
				Libraries = 41,
				AssemblyAreaFixedSeating = 42,
				Corridors = 51,
				Hallways = 52,
				Stairs = 53,
				DrillRooms = 61,
				AssemblyAreaNoFixedSeating = 62,
				HeavyCorridorsAndHallways = 71,
				Bars = 72,
				Stages = 81,
				BoilerRooms = 91,
				OfficeCorridors = 92,
				FileRooms = 101,
				FilingAndStorage = 102,
				OfficesWithFixedEquipment = 111,
				LaboratoriesAndEquipment = 121,
				OfficeKitchen = 122,
				BankingHalls = 131,
				GeneralUseOffices = 141,
				OfficeToilets = 151,
				Foundries = 161,
				IndustrialBoilerRooms = 171,
				PrintingPlantStorageArea = 181,
				Factories = 191,
				Workshops = 192,
				IndustrialCorridors = 201,
				IndustrialHallways = 202,
				WorkroomsNoStorage = 211,
				IndustrialLaboratories = 221,
				IndustrialToilets = 222,
				MotorRooms = 231,
				FanRoom = 232,
				DrivewaysAndVehicleRamps_LessThan2500kg = 241,
				CarParks_CarsLessThan2500kg = 251,
				CarParks_CarsMoreThan2500kg = 261,
				PedestrainFootpathsOrTerraces = 271,
				VehicularCorridors = 281,
				VehicularHallways = 282,
				VehicularStairs = 283,
				CartWalks = 291
			}

			/// <summary>
			/// The dictionary field is set to null first because a struct constructor must assign
			/// every field before it calls an instance method such as InitializeLiveLoadValues.
			/// Starting on UserDefined makes the passed Qk the effective custom load.
			/// </summary>
			public LiveLoading(Beam Beam, decimal Qk)
			{
				this.Beam = Beam;
				this.Qk = Qk;
				Selection = LiveLoads.UserDefined;
				LiveLoadValues = null;
				InitializeLiveLoadValues();
			}

			public decimal Evaluate()
			{
				// In the custom case, a nonzero UserDefined entry wins over the current Qk.
				// Otherwise the table value is used, so a selection of Classrooms gives 3. The
				// result is also written to the owning Beam.
				Qk = IsCustom() ? (LiveLoadValues[LiveLoads.UserDefined] != 0 ? LiveLoadValues[LiveLoads.UserDefined] : Qk) : LiveLoadValue();
				Beam.Qk = Qk;
				return Qk;
			}

			public bool IsCustom()
			{
				return Selection == LiveLoads.UserDefined ? true : false;
			}

			/// <summary>
			/// Titles come out in dictionary key order, so list position matches FindSelection. A
			/// value is appended only when ShowValues is set and a Formatter is given, and never
			/// for the custom entry. FormatSymbol is passed to the Formatter unchanged.
			/// </summary>
			public List<string> LiveLoadTypes(Boolean ShowValues = false, Func<int, decimal, string> Formatter = null, int FormatSymbol = 0)
			{
				var List = new List<string>();
				foreach (var LoadType in LiveLoadValues.Keys)
				{
					if (ShowValues && Formatter != null)
					{
						List.Add(LiveLoadTitle(LoadType) + (ShowValues && LoadType != LiveLoads.UserDefined ? " | " + Formatter(FormatSymbol, LiveLoadValues[LoadType]) : ""));
					}
					else
					{
						List.Add(LiveLoadTitle(LoadType));
					}
				}
				return List;
			}

			public int SelectionToIndex(LiveLoads FromSelection)
			{
				return FindIndex(FromSelection);
			}

			public LiveLoads IndexToSelection(int FromIndex)
			{
				return FindSelection(FromIndex);
			}

			/// <summary>
			/// Index 0 always means custom. A CustomValue of zero keeps the previous Qk and
			/// dictionary entry. Any other index is looked up by position, so index 1 gives
			/// Bedrooms and sets Qk to 1.5. An index past the end throws
			/// ArgumentOutOfRangeException.
			/// </summary>
			public void ChangeSelection(int NewIndex, decimal CustomValue = 0)
			{
				if (NewIndex == 0)
				{
					Selection = LiveLoads.UserDefined;
					if (CustomValue != 0)
					{
						Qk = CustomValue;
						LiveLoadValues[Selection] = CustomValue;
					}
				}
				else
				{
					Selection = FindSelection(NewIndex);
					Qk = LiveLoadValue(Selection);
				}
			}

			public int LiveLoadIndex()
			{
				return FindIndex(Selection);
			}

			public string LiveLoadTitle()
			{
				return LiveLoadTitle(Selection);
			}

			/// <summary>
			/// For custom, this returns the current Qk instead of the dictionary's UserDefined
			/// entry, which may still be 0.
			/// </summary>
			public decimal LiveLoadValue()
			{
				return Selection == LiveLoads.UserDefined ? Qk : LiveLoadValue(Selection);
			}

			/// <summary>
			/// The dictionary indexer throws KeyNotFoundException for a value that is not a key,
			/// such as an undefined integer cast to LiveLoads.
			/// </summary>
			public decimal LiveLoadValue(LiveLoads FromSelection)
			{
				return LiveLoadValues[FromSelection];
			}

			/// <summary>
			/// Values not listed fall to the default case and get an empty title.
			/// </summary>
			public string LiveLoadTitle(LiveLoads FromSelection)
			{
				switch (FromSelection)
				{
					case LiveLoads.UserDefined:
						return "Custom";
					case LiveLoads.Bedrooms:
						return "Bedrooms";
					case LiveLoads.Dormitories:
						return "Dormitories";
					case LiveLoads.Wards:
						return "Wards";
					case LiveLoads.Dining:
						return "Dining";
					case LiveLoads.Laundries:
						return "Laundries";
					case LiveLoads.EquipmentRoom:
						return "Equipment Room";
					case LiveLoads.Toilets:
						return "Toilets";
					case LiveLoads.ReadingRoomNoBookStore:
						return "Reading Room (No Book Storage)";
					case LiveLoads.Classrooms:
						return "Classrooms";
					case LiveLoads.Chapels:
						return "Chapels";
					case LiveLoads.Laboratories:
						return "Laboratories";
					case LiveLoads.Kitchen:
						return "Kitchen";
					case LiveLoads.InstitutionalLaundries:
						return "Institutional Laundries";
					case LiveLoads.Libraries:
						return "Libraries";
					case LiveLoads.AssemblyAreaFixedSeating:
						return "Assembly Area (With FixedSeating)";
					case LiveLoads.Corridors:
						return "Corridors";
					case LiveLoads.Hallways:
						return "Hallways";
					case LiveLoads.Stairs:
						return "Stairs";
					case LiveLoads.DrillRooms:
						return "DrillRooms";
					case LiveLoads.AssemblyAreaNoFixedSeating:
						return "Assembly Area (Without Fixed Seating)";
					case LiveLoads.HeavyCorridorsAndHallways:
						return "Heavy Corridors and Hallways";
					case LiveLoads.Bars:
						return "Bars";
					case LiveLoads.Stages:
						return "Stages";
					case LiveLoads.BoilerRooms:
						return "Boiler Rooms";
					case LiveLoads.OfficeCorridors:
						return "Office Corridors";
					case LiveLoads.FileRooms:
						return "File Rooms";
					case LiveLoads.FilingAndStorage:
						return "Filing and Storage";
					case LiveLoads.OfficesWithFixedEquipment:
						return "Offices with Fixed Equipment";
					case LiveLoads.LaboratoriesAndEquipment:
						return "Laboratories and Equipment";
					case LiveLoads.OfficeKitchen:
						return "Office Kitchen";
					case LiveLoads.BankingHalls:
						return "Banking Halls";
					case LiveLoads.GeneralUseOffices:
						return "Offices (General Use)";
					case LiveLoads.OfficeToilets:
						return "Office Toilets";
					case LiveLoads.Foundries:
						return "Foundries";
					case LiveLoads.IndustrialBoilerRooms:
						return "Industrial Boiler Rooms";
					case LiveLoads.PrintingPlantStorageArea:
						return "Printing Plant Storage Area";
					case LiveLoads.Factories:
						return "Factories";
					case LiveLoads.Workshops:
						return "Workshops";
					case LiveLoads.IndustrialCorridors:
						return "Industrial Corridors";
					case LiveLoads.IndustrialHallways:
						return "Industrial Hallways";
					case LiveLoads.WorkroomsNoStorage:
						return "Workrooms (No Storage)";
					case LiveLoads.IndustrialLaboratories:
						return "Industrial Laboratories";
					case LiveLoads.IndustrialToilets:
						return "Industrial Toilets";
					case LiveLoads.MotorRooms:
						return "Motor Rooms";
					case LiveLoads.FanRoom:
						return "Fan Room";
					case LiveLoads.DrivewaysAndVehicleRamps_LessThan2500kg:
						return "Driveways/Vehicle Ramps (Less than 2500kg)";
					case LiveLoads.CarParks_CarsLessThan2500kg:
						return "Car Parks (Less than 2500kg)";
					case LiveLoads.CarParks_CarsMoreThan2500kg:
						return "Car Parks (More than 2500kg)";
					case LiveLoads.PedestrainFootpathsOrTerraces:
						return "Pedestrian Footpaths/Terraces";
					case LiveLoads.VehicularCorridors:
						return "Corridors (Vehicular)";
					case LiveLoads.VehicularHallways:
						return "Hallways (Vehicular)";
					case LiveLoads.VehicularStairs:
						return "Stairs (Vehicular)";
					case LiveLoads.CartWalks:
						return "Cart Walks";
					default:
						return "";
				}
			}

			/// <summary>
			/// Only Qk and the enum's numeric value are stored. The UserDefined dictionary entry is
			/// not stored, so a custom load survives a round trip only through Qk.
			/// </summary>
			public string ToString()
			{
				var List = new List<string>();
				List.Add(Qk.ToString());
				List.Add(((int)Selection).ToString());
				return Utility.ListToString(List, "÷");
			}

			/// <summary>
			/// The table is rebuilt before the fields are restored. This resets any custom
			/// UserDefined entry to 0, so a later Evaluate on a custom selection falls back to the
			/// restored Qk.
			/// </summary>
			public void FromString(Beam Beam, string DataSource)
			{
				var List = Utility.ListFromString(DataSource, "÷");
				InitializeLiveLoadValues();
				this.Beam = Beam;
				Qk = decimal.Parse(List[0]);
				Selection = (LiveLoads)int.Parse(List[1]);
			}

			/// <summary>
			/// Returns -1 when the value is not a key.
			/// </summary>
			internal int FindIndex(LiveLoads FromSelection)
			{
				return new List<LiveLoads>(LiveLoadValues.Keys).IndexOf(FromSelection);
			}

			/// <summary>
			/// Matches against the plain titles, without appended values, using exact string
			/// comparison. A title that is not found gives -1, and FindSelection(string) then
			/// throws on that index.
			/// </summary>
			internal int FindIndex(string LiveLoadTitle)
			{
				return LiveLoadTypes().IndexOf(LiveLoadTitle);
			}

			internal LiveLoads FindSelection(int Index)
			{
				return new List<LiveLoads>(LiveLoadValues.Keys)[Index];
			}

			internal LiveLoads FindSelection(string Title)
			{
				return FindSelection(FindIndex(Title));
			}

			/// <summary>
			/// The order of these Add calls sets every selection index, so inserting a new entry in
			/// the middle shifts the positions of all entries after it. Adding a duplicate key
			/// throws ArgumentException.
			/// </summary>
			private void InitializeLiveLoadValues()
			{
				LiveLoadValues = new Dictionary<LiveLoads, decimal>();
				LiveLoadValues.Add(LiveLoads.UserDefined, 0);
				LiveLoadValues.Add(LiveLoads.Bedrooms, (decimal)1.5);
				LiveLoadValues.Add((LiveLoads.Dormitories), (decimal)1.5);
				LiveLoadValues.Add((LiveLoads.Wards), 2);
				LiveLoadValues.Add((LiveLoads.Dining), 2);
				LiveLoadValues.Add((LiveLoads.Laundries), 2);
				LiveLoadValues.Add((LiveLoads.EquipmentRoom), 2);
				LiveLoadValues.Add((LiveLoads.Toilets), 2);
				LiveLoadValues.Add((LiveLoads.ReadingRoomNoBookStore), (decimal)2.5);
				LiveLoadValues.Add((LiveLoads.Classrooms), 3);
				LiveLoadValues.Add((LiveLoads.Chapels), 3);
				LiveLoadValues.Add((LiveLoads.Laboratories), 3);
				LiveLoadValues.Add((LiveLoads.Kitchen), 3);
				LiveLoadValues.Add((LiveLoads.InstitutionalLaundries), 3);
				LiveLoadValues.Add((LiveLoads.Libraries), 4);
				LiveLoadValues.Add((LiveLoads.AssemblyAreaFixedSeating), 4);
				LiveLoadValues.Add((LiveLoads.Corridors), 4);
				LiveLoadValues.Add((LiveLoads.Hallways), 4);
				LiveLoadValues.Add((LiveLoads.Stairs), 4);
				LiveLoadValues.Add((LiveLoads.DrillRooms), 5);
				LiveLoadValues.Add((LiveLoads.AssemblyAreaNoFixedSeating), 5);
				LiveLoadValues.Add((LiveLoads.HeavyCorridorsAndHallways), 5);
				LiveLoadValues.Add((LiveLoads.Bars), 5);
				LiveLoadValues.Add((LiveLoads.Stages), (decimal)7.5);
				LiveLoadValues.Add((LiveLoads.BoilerRooms), (decimal)7.5);
				LiveLoadValues.Add((LiveLoads.OfficeCorridors), (decimal)7.5);
				LiveLoadValues.Add((LiveLoads.FileRooms), 5);
				LiveLoadValues.Add((LiveLoads.FilingAndStorage), 5);
				LiveLoadValues.Add((LiveLoads.OfficesWithFixedEquipment), 3.5M);
				LiveLoadValues.Add((LiveLoads.LaboratoriesAndEquipment), 3);
				LiveLoadValues.Add((LiveLoads.OfficeKitchen), 3);
				LiveLoadValues.Add((LiveLoads.BankingHalls), 3);
				LiveLoadValues.Add((LiveLoads.GeneralUseOffices), (decimal)2.5);
				LiveLoadValues.Add((LiveLoads.OfficeToilets), 2);
				LiveLoadValues.Add((LiveLoads.Foundries), 20);
				LiveLoadValues.Add((LiveLoads.IndustrialBoilerRooms), (decimal)7.5);
				LiveLoadValues.Add((LiveLoads.PrintingPlantStorageArea), 12.5M);
				LiveLoadValues.Add((LiveLoads.Factories), 5);
				LiveLoadValues.Add((LiveLoads.Workshops), 5);
				LiveLoadValues.Add((LiveLoads.IndustrialCorridors), 5);
				LiveLoadValues.Add((LiveLoads.IndustrialHallways), 5);
				LiveLoadValues.Add((LiveLoads.WorkroomsNoStorage), (decimal)2.5);
				LiveLoadValues.Add((LiveLoads.IndustrialLaboratories), 3);
				LiveLoadValues.Add((LiveLoads.IndustrialToilets), 3);
				LiveLoadValues.Add((LiveLoads.MotorRooms), (decimal)7.5);
				LiveLoadValues.Add((LiveLoads.FanRoom), (decimal)7.5);
				LiveLoadValues.Add((LiveLoads.DrivewaysAndVehicleRamps_LessThan2500kg), 5);
				LiveLoadValues.Add((LiveLoads.CarParks_CarsLessThan2500kg), (decimal)2.5);
				LiveLoadValues.Add((LiveLoads.CarParks_CarsMoreThan2500kg), 5);
				LiveLoadValues.Add((LiveLoads.PedestrainFootpathsOrTerraces), 4);
				LiveLoadValues.Add((LiveLoads.VehicularCorridors), 4);
				LiveLoadValues.Add((LiveLoads.VehicularHallways), 4);
				LiveLoadValues.Add((LiveLoads.VehicularStairs), 4);
				LiveLoadValues.Add((LiveLoads.CartWalks), 1);
			}
		}
	}
}
