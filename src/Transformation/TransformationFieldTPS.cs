/*
 * Fits a thin-plate-spline style warp that maps paired source landmarks onto target landmarks, and
 * applies it to arbitrary points. Each constructor stores the radial function type and
 * per-landmark regularization values, then setLandmarks validates the counts, decides between a 2D
 * and a 3D fit from the z values, fills regParas, and solves for coefficients. A solve builds a
 * matrix of radial values between source landmarks, bordered by affine rows and columns of 1, x, y
 * and optionally z. It multiplies the inverse by the target coordinates and splits the result into
 * an affine Transform3D and per-landmark weights. transform applies the affine part and then adds
 * each landmark's weighted radial term.
 */
using System;
using Geometry;

namespace MathUtil.Transformation
{
	public class TransformationFieldTPS: TransformationField
	{
		public const int FUNCTION_TYPE_BOOKSTEIN2D = 1;
		public const int FUNCTION_TYPE_BOOKSTEIN3D = 2;
		public const int FUNCTION_TYPE_HARDY = 3;		
		
		private DoublePoint3D[] sourceLandmarks;
		private DoublePoint3D[] targetLandmarks;
		
		private bool is3D;
		private int nrOfLandmarks;
		private int radialFunctionType;
		/// <summary>
		/// Per-landmark values placed on the diagonal of the kernel block in place of a landmark's
		/// distance to itself; length must equal the landmark count.
		/// </summary>
		public double[] regParas;
		
		private Transform3D affineTrans;
		private double[] xWeights;
		private double[] yWeights;
		private double[] zWeights;
		/// <summary>
		/// When false, transform returns only the affine part.
		/// </summary>
		private bool radialsOn = true;
		
		/// <summary>
		/// Uses FUNCTION_TYPE_BOOKSTEIN3D, whose radial value is the plain distance, with zero
		/// regularization.
		/// </summary>
		public TransformationFieldTPS(DoublePoint3D[] sourceLandmarks,DoublePoint3D[] targetLandmarks)
		: 
			this(
				sourceLandmarks,
				targetLandmarks,
				FUNCTION_TYPE_BOOKSTEIN3D
			)
		{
		}
		
		/// <summary>
		/// Passes a double 0.0, so the single-value constructor fills every regParas entry with 0
		/// and the kernel diagonal is zero.
		/// </summary>
		public TransformationFieldTPS(DoublePoint3D[] sourceLandmarks, DoublePoint3D[] targetLandmarks, int radialFunctionType)
		:
			this(
				sourceLandmarks,
				targetLandmarks,
				radialFunctionType,
				0.0
			)
		{
		}
		
		public TransformationFieldTPS(DoublePoint3D[] sourceLandmarks, DoublePoint3D[] targetLandmarks, int radialFunctionType, double[] regParas)
		{
			// The fields must be set before setLandmarks, because setLandmarks reads
			// radialFunctionType through the solve and fills regParas only when it is still null.
			// The 0.0 passed below is ignored when the array is non-null.
			this.radialFunctionType = radialFunctionType;
			this.regParas = regParas;
			setLandmarks(
					sourceLandmarks,
					targetLandmarks,
					0.0
			);
		}
		
		public TransformationFieldTPS(DoublePoint3D[] sourceLandmarks, DoublePoint3D[] targetLandmarks, int radialFunctionType, double regPara)
		{
			this.radialFunctionType = radialFunctionType;
			// regParas is still null here, so setLandmarks gives every landmark the same regPara.
			setLandmarks(sourceLandmarks, targetLandmarks, regPara);
		}
		
		protected void setLandmarks(DoublePoint3D[] sourceLandmarks, DoublePoint3D[] targetLandmarks, double regPara)
		{
			this.sourceLandmarks = sourceLandmarks;
			nrOfLandmarks = sourceLandmarks.Length;
			
			this.targetLandmarks = targetLandmarks;
			// The length check comes after nrOfLandmarks is taken from the source array, so a
			// shorter target array is rejected before any indexing.
			if (nrOfLandmarks != targetLandmarks.Length)
			{
				throw new Exception(
					"nr of sourceLandmarks ("+nrOfLandmarks+
					") != nr of targetLandmarks ("+targetLandmarks.Length+
					")");
			}
			
			// A single nonzero z in either array selects the 3D solve. If all z are 0, the 2D
			// solve runs even when the radial type is BOOKSTEIN3D.
			is3D = false;
			for (int i = 0; i < nrOfLandmarks; i++) {
				if (sourceLandmarks[i].z != 0.0 || targetLandmarks[i].z != 0.0) {
					is3D = true;
					break;
				}
			}
			
			if (regParas == null) {
				regParas = new double[nrOfLandmarks];
				for (int i = 0; i < nrOfLandmarks; i++) {
					regParas[i] = regPara;
				}
			}
			else if (regParas.Length != nrOfLandmarks) {
				throw new Exception("nrOfLandmarks do not match nr of regParas");
			}
			
			// Must run last, since the solve reads is3D, regParas and both landmark arrays set
			// above.
			calcCoefficients();
		}
		
		protected void calcCoefficients() {
			if (is3D) {
				calcCoefficients3D();
			} else {
				calcCoefficients2D();
			}
		}
		
		protected double radialFunction(FloatPoint3D p1, FloatPoint3D p2) {
			return radialFunction(p1.Distance(p2));
		}
		
		protected double radialFunction(DoublePoint3D p1, DoublePoint3D p2) {
			return radialFunction(p1.Distance(p2));
		}
		
		/// <summary>
		/// FUNCTION_TYPE_BOOKSTEIN2D gives r² ln r², so a distance of 2 yields 4·ln 4 ≈ 5.545. Zero
		/// is special-cased because ln 0 is negative infinity and 0 times it is NaN.
		/// FUNCTION_TYPE_BOOKSTEIN3D gives |r|. Any other type value gives 0.0 for every distance.
		/// </summary>
		protected double radialFunction(double dist) {
			double radialValue = 0.0;
			switch (radialFunctionType) {
				case FUNCTION_TYPE_BOOKSTEIN2D:
					if (dist == 0.0) {
						radialValue = 0.0;
					}
					else {
						double brval = dist*dist;
						radialValue = brval*Math.Log(brval);
					}
					break;
				case FUNCTION_TYPE_BOOKSTEIN3D:
					radialValue = Math.Abs(dist);
					break;
			}
			return radialValue;
		}
		
		protected void calcCoefficients2D() {
			Console.WriteLine("calcCoefficients2D");
			double[][] K = new double[nrOfLandmarks][];
			double[][] P = new double[nrOfLandmarks][];
			// L is the (n+3)×(n+3) system: an n×n kernel block, border columns n..n+2 holding 1,
			// x, y with their mirrored rows, and a zero 3×3 corner. V is 3×(n+3): the x and y
			// targets fill the first n columns, while the border entries and the whole third row
			// stay zero.
			double[][] L = new double[nrOfLandmarks+3][];
			double[][] V = new double[3][];
			for (int i = 0; i < nrOfLandmarks; i++) {
				K[i] = new double[nrOfLandmarks];				
				P[i] = new double[3];
				L[i] = new double[nrOfLandmarks+3];
			}
			for (int i = 0; i < 3; i++) {
				V[i] = new double[nrOfLandmarks+3];
				L[nrOfLandmarks+i] = new double[nrOfLandmarks+3];
			}
			
			for (int i = 0; i < nrOfLandmarks; i++) {
				DoublePoint3D pI = sourceLandmarks[i];
				P[i][0] = 1.0;
				P[i][1] = pI.x;
				P[i][2] = pI.y;
				
				L[i][nrOfLandmarks] = L[nrOfLandmarks][i] = 1.0;
				L[i][nrOfLandmarks+1] = L[nrOfLandmarks+1][i] = pI.x;
				L[i][nrOfLandmarks+2] = L[nrOfLandmarks+2][i] = pI.y;
				
				for (int j = 0; j < nrOfLandmarks; j++) {
					// The diagonal takes regParas[j] instead of the radial value of zero distance.
					double radialValue = regParas[j];
					if (j != i) {
						DoublePoint3D pJ = sourceLandmarks[j];
						radialValue = radialFunction(pI,pJ);
					}
					K[i][j] = radialValue;
					L[i][j] = radialValue;
				}
				
				DoublePoint3D targetPI = targetLandmarks[i];
				V[0][i] = targetPI.x;
				V[1][i] = targetPI.y;
			       
			}
			
			Matrix L_matrix = new Matrix(L);
			Matrix LInv = L_matrix.inverse();
			Matrix V_matrix = new Matrix(V);
			// The solution is (n+3)×3. Rows 0..n-1 are radial weights, row n is the translation,
			// and rows n+1 and n+2 are the linear coefficients of source x and y. For n = 3, L is
			// 6×6, and rows 4 and 5 hold the linear part. Column 2 is all zero because V's third
			// row is zero.
			Matrix coeffMatrix = LInv.times(V_matrix.transpose());
			double[][] arr_coeMat = coeffMatrix.getArray();
			
			// Case: 2D
			DoubleVector3D translation = new DoubleVector3D(
				arr_coeMat[nrOfLandmarks][0],
				arr_coeMat[nrOfLandmarks][1],
				0.0
			);
			Matrix matrix_2x2 = coeffMatrix.getMatrix(
				nrOfLandmarks+1,
				nrOfLandmarks+2,
				0,
				1
			);
			
			// Row n+1 holds source x's contribution to each output coordinate. Transposing puts
			// output coordinate i in row i, matching Transform3D.set(row, col).
			double[][] arr_trans_2x2_mat = matrix_2x2.transpose().getArray();
			double[][] full_transMatrix = new double[3][];
			for (int i = 0; i < 2; i++) {
				full_transMatrix[i] = new double[3];
				for (int j = 0;j < 2; j++) {
					full_transMatrix[i][j] = arr_trans_2x2_mat[i][j];
				}
			}
			full_transMatrix[2] = new double[3];
			// The z row is 0, 0, 1, so z passes through unchanged and gets no translation.
			full_transMatrix[2][2] = 1.0;
			
			affineTrans = new Transform3D();
			for (int i = 0; i < full_transMatrix.Length; i++) {
				for (int j=0; j < full_transMatrix[i].Length; j++) {
					affineTrans.set(i,j,full_transMatrix[i][j]);
				}
			}
			affineTrans.setTranslation(translation);
			
			// Rows 0..n-1, columns 0 and 1, transposed to 2×n: row 0 is the x weights and row 1
			// the y weights.
			Matrix weightMatrix = 
				coeffMatrix.getMatrix(0,nrOfLandmarks-1,0,1).transpose();
			double[][] arr_weMat = weightMatrix.getArray();
			xWeights = arr_weMat[0];
			yWeights = arr_weMat[1];
			// All-zero z weights make the radial sum in transform leave z untouched.
			zWeights = new double[nrOfLandmarks];
			
		}
		
protected void calcCoefficients3D() 
{
	bool verbose = false;
	// Same layout as the 2D system, with a fourth border column of z, giving (n+4)×(n+4). For n =
	// 4 that is 8×8. If all source landmarks lie in one plane, the border columns 1, x, y, z are
	// linearly dependent and the matrix is singular.
	double[][] P = new double[nrOfLandmarks+4][];
	double[][] V = new double[3][];
	for (int i = 0; i < 3; i++) {
		V[i] = new double[nrOfLandmarks+4];
	}
	for (int i = 0; i < nrOfLandmarks+4; i++) {
		P[i] = new double[nrOfLandmarks+4];
	}
	
	for (int i = 0; i < nrOfLandmarks; i++) {
		DoublePoint3D pI = sourceLandmarks[i];
		P[i][nrOfLandmarks] = P[nrOfLandmarks][i] = 1.0;
		P[i][nrOfLandmarks+1] = P[nrOfLandmarks+1][i] = pI.x;
		P[i][nrOfLandmarks+2] = P[nrOfLandmarks+2][i] = pI.y;
		P[i][nrOfLandmarks+3] = P[nrOfLandmarks+3][i] = pI.z;
		for (int j = 0; j < nrOfLandmarks; j++) {
			double radialValue = regParas[j];
			if (j != i) {
				DoublePoint3D pJ = sourceLandmarks[j];
				radialValue = radialFunction(pI,pJ);
			}
			P[i][j] = radialValue;
		}
		DoublePoint3D targetPI = targetLandmarks[i];
		V[0][i] = targetPI.x;
		V[1][i] = targetPI.y;
		V[2][i] = targetPI.z;
	}
	
	Matrix P_matrix = new Matrix(P);
	Matrix PInv = P_matrix.inverse();
	Matrix V_matrix = new Matrix(V);
	// The result is (n+4)×3. Rows 0..n-1 are weights, row n is the translation, and rows n+1..n+3
	// form the 3×3 linear part.
	Matrix coeffMatrix = PInv.times(V_matrix.transpose());

	if (verbose) {
		System.Console.WriteLine("coeffMatrix:"+coeffMatrix.get(8,4));
	}

	double[][] arr_coeMat = coeffMatrix.getArray();
			
	// Case: 3D
	DoubleVector3D translation = new DoubleVector3D(
		arr_coeMat[nrOfLandmarks][0],
		arr_coeMat[nrOfLandmarks][1],
		arr_coeMat[nrOfLandmarks][2]
	);
	if (verbose) {
		System.Console.WriteLine("translation:"+translation);
	}
	Matrix matrix_3x3 = coeffMatrix.getMatrix(
		nrOfLandmarks+1,
		nrOfLandmarks+3,
		0,
		2
	);

	// The transpose makes row i the output coordinate i, as in the 2D case.
	double[][] arr_trans_3x3_mat = matrix_3x3.transpose().getArray();
	
	affineTrans = new Transform3D();
	for (int i = 0; i < arr_trans_3x3_mat.Length; i++) {
		for (int j=0; j < arr_trans_3x3_mat[i].Length; j++) {
			affineTrans.set(i,j,arr_trans_3x3_mat[i][j]);
		}
	}
	affineTrans.setTranslation(translation);
	
	Matrix weightMatrix = 
		coeffMatrix.getMatrix(0,nrOfLandmarks-1,0,2).transpose();
	double[][] arr_weMat = weightMatrix.getArray();
	xWeights = arr_weMat[0];
	yWeights = arr_weMat[1];
	zWeights = arr_weMat[2];

	// The zero border rows of V force each weight column to sum to zero and to be orthogonal to
	// the source x, y and z. These sums should therefore come out near 0.
	double sumWx = 0.0;
	double sumWy = 0.0;
	double sumWz = 0.0;
	for (int i = 0; i < nrOfLandmarks; i++) {
		sumWx += xWeights[i];
		sumWy += yWeights[i];
		sumWz += zWeights[i];
	}
	if (verbose) {
		System.Console.WriteLine("sumWx="+sumWx);
		System.Console.WriteLine("sumWy="+sumWy);
		System.Console.WriteLine("sumWz="+sumWz);
	}
}

protected void calcCoefficients3D_extended() {
	bool verbose = false;
	// Same system as calcCoefficients3D, but it also keeps the bare n×n kernel K so that a bending
	// matrix can be formed at the end.
	double[][] K = new double[nrOfLandmarks][];
	double[][] P = new double[nrOfLandmarks][];
	double[][] L = new double[nrOfLandmarks+4][];
	double[][] V = new double[3][];
	int i;
	for (i = 0; i < nrOfLandmarks; i++) {
		K[i] = new double[nrOfLandmarks];				
		P[i] = new double[4];
		L[i] = new double[nrOfLandmarks+4];
	}
	for (i = 0; i < 4; i++) {
		L[nrOfLandmarks+i] = new double[nrOfLandmarks+4];
	}
	for (i = 0; i < 3; i++) {
		V[i] = new double[nrOfLandmarks+4];
	}
	
	for (i = 0; i < nrOfLandmarks; i++) {
		DoublePoint3D pI = sourceLandmarks[i];
		P[i][0] = 1.0;
		P[i][1] = pI.x;
		P[i][2] = pI.y;
		P[i][3] = pI.z;
		
		L[i][nrOfLandmarks] = L[nrOfLandmarks][i] = 1.0;
		L[i][nrOfLandmarks+1] = L[nrOfLandmarks+1][i] = pI.x;
		L[i][nrOfLandmarks+2] = L[nrOfLandmarks+2][i] = pI.y;
		L[i][nrOfLandmarks+3] = L[nrOfLandmarks+3][i] = pI.z;
		
		for (int j = 0; j < nrOfLandmarks; j++) {
			double radialValue = regParas[j];
			if (j != i) {
				DoublePoint3D pJ = sourceLandmarks[j];
				radialValue = radialFunction(pI,pJ);
			}
			K[i][j] = radialValue;
			L[i][j] = radialValue;
		}
		
		DoublePoint3D targetPI = targetLandmarks[i];
		V[0][i] = targetPI.x;
		V[1][i] = targetPI.y;
		V[2][i] = targetPI.z;
       
	}
	
	Matrix K_matrix = new Matrix(K);
	Matrix L_matrix = new Matrix(L);
	if (verbose) {
		System.Console.WriteLine("L:"+L_matrix.get(8,4));
	}
	Matrix LInv = L_matrix.inverse();
	if (verbose) {
		System.Console.WriteLine("Linv:"+LInv.get(8,4));
	}
	Matrix V_matrix = new Matrix(V);
	Matrix coeffMatrix = LInv.times(V_matrix.transpose());

	if (verbose) {
		System.Console.WriteLine("coeffMatrix:"+coeffMatrix.get(8,4));
	}

	double[][] arr_coeMat = coeffMatrix.getArray();
			
	// Case: 3D
	DoubleVector3D translation = new DoubleVector3D(
		arr_coeMat[nrOfLandmarks][0],
		arr_coeMat[nrOfLandmarks][1],
		arr_coeMat[nrOfLandmarks][2]
	);
	if (verbose) {
		System.Console.WriteLine("translation:"+translation);
	}
	Matrix matrix_3x3 = coeffMatrix.getMatrix(
		nrOfLandmarks+1,
		nrOfLandmarks+3,
		0,
		2
	);

	double[][] arr_trans_3x3_mat = matrix_3x3.transpose().getArray();
	
	affineTrans = new Transform3D();
	for (int k = 0; k < arr_trans_3x3_mat.Length; k++) {
		for (int j=0; j < arr_trans_3x3_mat[k].Length; j++) {
			affineTrans.set(k,j,arr_trans_3x3_mat[k][j]);
		}
	}
	affineTrans.setTranslation(translation);
	
	Matrix weightMatrix = 
		coeffMatrix.getMatrix(0,nrOfLandmarks-1,0,2).transpose();
	double[][] arr_weMat = weightMatrix.getArray();
	xWeights = arr_weMat[0];
	yWeights = arr_weMat[1];
	zWeights = arr_weMat[2];

	double sumWx = 0.0;
	double sumWy = 0.0;
	double sumWz = 0.0;
	for (int k = 0; k < nrOfLandmarks; k++) {
		sumWx += xWeights[k];
		sumWy += yWeights[k];
		sumWz += zWeights[k];
	}
	if (verbose) {
		System.Console.WriteLine("sumWx="+sumWx);
		System.Console.WriteLine("sumWy="+sumWy);
		System.Console.WriteLine("sumWz="+sumWz);
	}
	
	// Forms W·K·Wᵀ, with W the 3×n weight matrix, giving a 3×3 matrix.
	Matrix bendingMatrix = weightMatrix.times(K_matrix.times(weightMatrix.transpose()));
	if (verbose) {
		System.Console.WriteLine("bendingMatrix:"+bendingMatrix.get(8,4));
	}
}

/// <summary>
/// This variant fits the radial weights together with the side condition rows, an (n+4) x n system
/// solved in the least squares sense, but it never sets affineTrans.
/// </summary>
protected void calcCoefficients3D_pureRadial() {
	bool verbose = false;
	if (verbose) {
		System.Console.WriteLine("calcCoefficients3D_pureRadial");
	}
	// K has n kernel rows followed by four side rows of 1, x, y, z over the columns. V has zeros
	// in its four side columns, so the fit pushes the weights toward summing to zero and toward
	// orthogonality to the source coordinates.
	double[][] K = new double[nrOfLandmarks+4][];
	double[][] V = new double[3][];
	for (int i = 0; i < nrOfLandmarks+4; i++) {
		K[i] = new double[nrOfLandmarks];				
	}
	for (int i = 0; i < 3; i++) {
		V[i] = new double[nrOfLandmarks+4];
	}
	
	for (int i = 0; i < nrOfLandmarks; i++) {
		DoublePoint3D pI = sourceLandmarks[i];
		K[nrOfLandmarks][i] = 1.0;
		V[0][nrOfLandmarks] = 0.0;
		V[1][nrOfLandmarks] = 0.0;
		V[2][nrOfLandmarks] = 0.0;
		for (int j = 0; j < nrOfLandmarks; j++) {
			double radialValue = regParas[j];
			if (j != i) {
				DoublePoint3D pJ = sourceLandmarks[j];
				radialValue = radialFunction(pI,pJ);
			}
			K[i][j] = radialValue;
		}
		DoublePoint3D targetPI = targetLandmarks[i];
		V[0][i] = targetPI.x;
		V[1][i] = targetPI.y;
		V[2][i] = targetPI.z;
	}
	for (int i = 0; i < 4; i++) {
		V[0][nrOfLandmarks+i] = 0.0;
		V[1][nrOfLandmarks+i] = 0.0;
		V[2][nrOfLandmarks+i] = 0.0;
	}
	
	for (int i = 0; i < nrOfLandmarks; i++) {
		DoublePoint3D pI = sourceLandmarks[i];
		K[nrOfLandmarks][i] = 1.0;
		K[nrOfLandmarks+1][i] = pI.x;
		K[nrOfLandmarks+2][i] = pI.y;
		K[nrOfLandmarks+3][i] = pI.z;
	}
	
	Matrix K_matrix = new Matrix(K);
	Matrix V_matrix = new Matrix(V);
	Matrix KInv = K_matrix.inverse();
	// W is n×3, one column per output coordinate. KW and V_Check are used only for the verbose
	// output.
	Matrix W = KInv.times(V_matrix.transpose());
	Matrix KW = K_matrix.times(W);
	Matrix V_Check = KInv.times(V_matrix.transpose());
	if (verbose) {
		System.Console.WriteLine("K:"+K_matrix.get(8,4));
		System.Console.WriteLine("V:"+V_matrix.get(8,4));
		System.Console.WriteLine("W:"+W.get(8,4));
		System.Console.WriteLine("KW:"+KW.get(8,4));
		System.Console.WriteLine("KinvV:"+V_Check.get(8,4));
	}
	
	Matrix weightMatrix = W.transpose();
	double[][] arr_weMat = weightMatrix.getArray();
	xWeights = arr_weMat[0];
	yWeights = arr_weMat[1];
	zWeights = arr_weMat[2];

	double sumWx = 0.0;
	double sumWy = 0.0;
	double sumWz = 0.0;
	for (int i = 0; i < nrOfLandmarks; i++) {
		sumWx += xWeights[i];
		sumWy += yWeights[i];
		sumWz += zWeights[i];
	}
	if (verbose) {
		System.Console.WriteLine("sumWx="+sumWx);
		System.Console.WriteLine("sumWy="+sumWy);
		System.Console.WriteLine("sumWz="+sumWz);
	}
	
}

protected void calcCoefficients3D_pureRadial2() {
	bool verbose = false;
	if (verbose) {
		System.Console.WriteLine("calcCoefficients3D_pureRadial");
	}
	// Square n×n kernel with no affine border, so the targets are matched by radial terms alone: W
	// = K⁻¹·Vᵀ.
	double[][] K = new double[nrOfLandmarks][];
	double[][] V = new double[3][];
	int i;
	int j;
	for (i = 0; i < nrOfLandmarks; i++) {
		K[i] = new double[nrOfLandmarks];				
	}
	for (i = 0; i < 3; i++) {
		V[i] = new double[nrOfLandmarks];
	}
	
	for (i = 0; i < nrOfLandmarks; i++) {
		DoublePoint3D pI = sourceLandmarks[i];
		for (j = 0; j < nrOfLandmarks; j++) {
			double radialValue = regParas[j];
			if (j != i) {
				DoublePoint3D pJ = sourceLandmarks[j];
				radialValue = radialFunction(pI,pJ);
			}
			K[i][j] = radialValue;
		}
		DoublePoint3D targetPI = targetLandmarks[i];
		V[0][i] = targetPI.x;
		V[1][i] = targetPI.y;
		V[2][i] = targetPI.z;
	}
	
	Matrix K_matrix = new Matrix(K);
	Matrix V_matrix = new Matrix(V);
	Matrix KInv = K_matrix.inverse();
	Matrix W = KInv.times(V_matrix.transpose());
	Matrix KW = K_matrix.times(W);
	Matrix V_Check = KInv.times(V_matrix.transpose());
	if (verbose) {
		System.Console.WriteLine("K:"+K_matrix.get(8,4));
		System.Console.WriteLine("V:"+V_matrix.get(8,4));
		System.Console.WriteLine("W:"+W.get(8,4));
		System.Console.WriteLine("KW:"+KW.get(8,4));
		System.Console.WriteLine("KinvV:"+V_Check.get(8,4));
	}
	
	Matrix weightMatrix = W.transpose();
	double[][] arr_weMat = weightMatrix.getArray();
	xWeights = arr_weMat[0];
	yWeights = arr_weMat[1];
	zWeights = arr_weMat[2];
	// A freshly constructed Transform3D with no entries set, so transform applies its default
	// state plus the radial sum.
	affineTrans = new Transform3D();

	double sumWx = 0.0;
	double sumWy = 0.0;
	double sumWz = 0.0;
	for (i = 0; i < nrOfLandmarks; i++) {
		sumWx += xWeights[i];
		sumWy += yWeights[i];
		sumWz += zWeights[i];
	}
	if (verbose) {
		System.Console.WriteLine("sumWx="+sumWx);
		System.Console.WriteLine("sumWy="+sumWy);
		System.Console.WriteLine("sumWz="+sumWz);
	}
	
}

		public override DoublePoint3D transform(DoublePoint3D inPoint) {
			// Requires the coefficients the constructors compute. The output is affine(p) + Σ
			// wᵢ·φ(|p − sᵢ|). For example, with BOOKSTEIN3D, a landmark 2 units away with x weight
			// 0.5 adds 1.0 to x.
			DoublePoint3D outPoint = affineTrans.transform(inPoint);
			
			if (radialsOn) {
				// xWeights has one entry per landmark in every solve shown, so its length bounds
				// sourceLandmarks as well.
				for (int i = 0; i < xWeights.Length; i++) {
					double radialValue = 
						radialFunction(inPoint, sourceLandmarks[i]);
					outPoint.x += xWeights[i]*radialValue;
					outPoint.y += yWeights[i]*radialValue;
					outPoint.z += zWeights[i]*radialValue;
				}
			}
			
			
			return outPoint;
		}
	}
}
