using System.Collections;

namespace MathUtil
{
	/// <summary>
	/// Description of FindUnionUtils.
	/// </summary>
	public class FindUnionUtils
	{
		
		/// <summary>
		/// A negative entry marks a root, storing minus the rank below one; there is no path
		/// compression, so deep chains recurse.
		/// </summary>
		public static int find(int[] labelFusion,int x){
			
			if(labelFusion[x]<0){
				return x;
			}else{
				return find(labelFusion,labelFusion[x]);
			}
			
		}
		
		public static void union(int[] labelFusion,int a, int b){
			
			unionSets(labelFusion,find(labelFusion,a),find(labelFusion,b));
			
		}
		
		/// <summary>
		/// Both arguments must be roots; the one with the more negative entry, the higher rank,
		/// becomes the parent, and equal ranks raise the winner's rank. The same root twice is
		/// left as it is.
		/// </summary>
		public static int unionSets(int[] labelFusion,int root1,int root2){
			
			if(root1==root2){
				return(root1);
			}
			if(labelFusion[root2]<labelFusion[root1]){
				labelFusion[root1]=root2;
				return(root2);
			}else{
				if(labelFusion[root1]==labelFusion[root2]){
					labelFusion[root1]--;
				}
				labelFusion[root2]=root1;
				
				return(root1);
			}
			
		}
		
		public static int findRootLabel(ref Hashtable labelFusion, int label){
						
			int r = label;

			// Follows the mapping until a label has no entry; a cycle in the table would never
			// end.
			while(labelFusion.ContainsKey(r)){
				r = (int)labelFusion[r];
			}
			
			return(r);
		}
		
		private void addLabel(ref Hashtable labelFusion, int maxVal, int minVal)
		{

			// Keeps each label mapped to a smaller one, rehanging an existing link when a smaller
			// target arrives so no chain is lost.
			if(labelFusion[maxVal]==null){
				labelFusion.Add(maxVal,minVal);
			}else if((int)(labelFusion[maxVal])>minVal){
				int l = (int)(labelFusion[maxVal]);
				labelFusion.Remove(maxVal);
				labelFusion.Add(maxVal,minVal);
				this.addLabel(ref labelFusion,l,minVal);
			}else if((int)(labelFusion[maxVal])<minVal){
				this.addLabel(ref labelFusion,minVal,(int)(labelFusion[maxVal]));
			}
		}

	}
}
